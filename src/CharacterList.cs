using UnityEngine;

/// <summary>
/// A creatable list asset of Character assets.
/// </summary>
[CreateAssetMenu(fileName = "NewCharacterList", menuName = "Pictures/Character List")]
public class CharacterList : ScriptableObjectList<Character>
{

}
