/*
 * Asset holding a preset Save. LoadSaveState passes the asset to GameManager.Instance.Load, and
 * does nothing when there is no instance.
 */
using UnityEngine;

namespace SaveSystem
{
    [CreateAssetMenu(fileName = "New SaveState", menuName = "SaveState", order = 1)]
    public class SaveState : ScriptableObject
    {
        public Save save;

        public void LoadSaveState()
        {
            if(GameManager.Instance)
                GameManager.Instance.Load(this, null);
        }
    }
}
