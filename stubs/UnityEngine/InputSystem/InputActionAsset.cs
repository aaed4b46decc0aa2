// Stand-in for the Unity Input System's action asset and maps (not the real package): the host
// builds them with AddActionMap / AddAction.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        readonly List<InputActionMap> maps = new List<InputActionMap>();

        public IReadOnlyList<InputActionMap> actionMaps => maps;

        // Host.
        public InputActionMap AddActionMap(string name)
        {
            var map = new InputActionMap(name);
            maps.Add(map);
            return map;
        }
    }

    public class InputActionMap
    {
        readonly List<InputAction> list = new List<InputAction>();

        public InputActionMap(string name = null) { this.name = name; }

        public string name { get; }
        public IReadOnlyList<InputAction> actions => list;

        // Host.
        public InputAction AddAction(string name)
        {
            var action = new InputAction(name);
            list.Add(action);
            return action;
        }
    }
}
