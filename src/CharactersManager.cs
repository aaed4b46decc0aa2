using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows every character and, through the save, which ones were met and whose cards were drawn.
/// A character is met once the save holds the bool "Characters.[name]" (a dialogue's SetVariable
/// can set it to false); the bool turns true when its cards are drawn in the cards app.
/// </summary>
public class CharactersManager : MonoBehaviour
{
    /// <summary>
    /// Bools kept in GameManager's save as "[domain].[key]", read live so a loaded save applies at
    /// once.
    /// </summary>
    [System.Serializable]
    public class SavableBoolDomain
    {
        public string domain;

        public SavableBoolDomain(string domain)
        {
            this.domain = domain;
        }

        public void SetValue(string key, bool value)
        {
            GameManager.SetVariable(domain + "." + key, value);
        }

        public bool HasValue(string key, out bool value)
        {
            return GameManager.HasBool(domain + "." + key, out value);
        }
    }

    public CharacterList characterList;
    public SavableBoolDomain charactersMetAndCardDrawn = new SavableBoolDomain("Characters");

    public bool CharacterMet(string name)
    {
        return charactersMetAndCardDrawn.HasValue(name, out bool cardDrawn);
    }

    /// <summary>
    /// Met characters, in the order of the character list.
    /// </summary>
    public List<Character> CharactersMet()
    {
        List<Character> characters = new List<Character>();
        foreach (Character character in characterList.itemList)
        {
            if (CharacterMet(character.name))
                characters.Add(character);
        }
        return characters;
    }

    /// <summary>
    /// Met and with all three tastes and preferences set, so the cards app can show it.
    /// </summary>
    public bool CharacterMetWithTastesAndPreferences(string name)
    {
        return characterList.hasItem(name, out Character character)
            && character.HasTastesAndPreferences
            && CharacterMet(name);
    }

    public List<string> CharactersMetWithTastesAndPreferencesNames()
    {
        List<string> names = new List<string>();
        foreach (Character character in CharactersMet())
        {
            if (character.HasTastesAndPreferences)
                names.Add(character.name);
        }
        return names;
    }

    /// <summary>
    /// True once the character's cards were drawn.
    /// </summary>
    public bool CharacterCardsKnown(string name)
    {
        return charactersMetAndCardDrawn.HasValue(name, out bool cardDrawn) && cardDrawn;
    }
}
