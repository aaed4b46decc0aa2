/*
 * Lets a scene object react to game mode changes through the inspector. While enabled, it
 * subscribes to GameManager's change event and, on each change, invokes the entries whose mask
 * contains the new mode, passing that mode.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

[DefaultExecutionOrder(10)]
public class GameModeChangeEvent : MonoBehaviour
{
    [Serializable]
    public struct ChangeEvent
    {
        public GameManager.GameModeMask gameModeMask;
        public UnityEvent<GameManager.GameMode> changeEvent;

        public void Perform(GameManager.GameMode gameMode)
        {
            // The cast works because each GameMode value is the same bit as its GameModeMask
            // member.
            if (gameModeMask.HasFlag((GameManager.GameModeMask)gameMode))
            {
                changeEvent.Invoke(gameMode);
            }
        }
    }

    public ChangeEvent[] changeEvents;

    public void Perform()
    {
        GameManager.GameMode gameMode = GameManager.Instance.Mode;

        foreach (ChangeEvent changeEvent in changeEvents)
        {
            changeEvent.Perform(gameMode);
        }
    }

    /// <summary>
    /// GameManager.Instance must already be set when this runs. A disabled component is
    /// unsubscribed and misses changes.
    /// </summary>
    private void OnEnable()
    {
        GameManager.Instance.GameModeChangeEvent += Perform;
    }

    private void OnDisable()
    {
        GameManager.Instance.GameModeChangeEvent -= Perform;
    }
}
