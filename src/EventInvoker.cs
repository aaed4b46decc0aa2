/*
 * Exposes inspector-configured UnityEvents: two run automatically when the component is enabled or
 * disabled, and five run only when InvokeA to InvokeE is called, for example from another
 * component's UnityEvent or from a script.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Order 100 places these callbacks after scripts with a lower order, such as GameManager at -100.
/// </summary>
[AddComponentMenu("MyTools/EventInvoker")]
[DefaultExecutionOrder(100)]
public class EventInvoker : MonoBehaviour
{
    [Header("General")]
    public UnityEvent onEnable;
    public UnityEvent onDisable;

    [Space(10)]
    [Header("Event A")]
    public UnityEvent eventA;

    [Space(10)]
    [Header("Event B")]
    public UnityEvent eventB;

    [Space(10)]
    [Header("Event C")]
    public UnityEvent eventC;

    [Space(10)]
    [Header("Event D")]
    public UnityEvent eventD;

    [Space(10)]
    [Header("Event E")]
    public UnityEvent eventE;

    private void OnEnable()
    {
        onEnable.Invoke();
    }

    private void OnDisable()
    {
        onDisable.Invoke();
    }

    public void InvokeA()
    {
        eventA.Invoke();
    }
    public void InvokeB()
    {
        eventB.Invoke();
    }
    public void InvokeC()
    {
        eventC.Invoke();
    }
    public void InvokeD()
    {
        eventD.Invoke();
    }
    public void InvokeE()
    {
        eventE.Invoke();
    }
}
