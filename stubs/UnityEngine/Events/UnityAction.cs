// Stand-in for the Unity engine's UnityAction delegates (not the real engine).
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
}
