// Stand-in for Yarn Spinner's Yarn.Unity.VariableStorageBehaviour (not the real library): the
// abstract storage that the game's CustomVariableStorage fills in.
using UnityEngine;

namespace Yarn.Unity
{
    public abstract class VariableStorageBehaviour : MonoBehaviour
    {
        public abstract void SetValue(string variableName, Value value);
        public abstract Value GetValue(string variableName);
        public abstract void ResetToDefaults();
    }
}
