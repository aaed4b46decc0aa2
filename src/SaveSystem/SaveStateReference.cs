/*
 * Asset pointing at one SaveState. The static property calls Resources.Load for
 * "PreloadSaveStateReference" on every access and yields null if that asset is missing or of
 * another type.
 */
using UnityEngine;

namespace SaveSystem
{
    [CreateAssetMenu(fileName = "New SaveState Reference", menuName = "SaveState Reference", order = 2)]
    public class SaveStateReference : ScriptableObject
    {
        public SaveState saveState;

        public static SaveStateReference PreloadSaveStateReference { get => Resources.Load("PreloadSaveStateReference") as SaveStateReference; }
    }
}
