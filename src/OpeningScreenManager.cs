/*
 * Title screen controller: focuses the start button and starts a new game from a preset save state
 * or loads a given save through GameManager. Both load overloads do nothing while inTransition is
 * true, and EndTransiton clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpeningScreenManager : MonoBehaviour
{
    public string transitionTrigger = "Transition";
    public SaveSystem.SaveState startGameSaveState;

    public ButtonPlus startButton;

    private bool inTransition;

    void Start()
    {
        startButton.Select();
    }

    /// <summary>
    /// A new game is just a load of the preset startGameSaveState.
    /// </summary>
    public void NewGame()
    {
        LoadGame(startGameSaveState);
    }

    public void LoadGame(SaveSystem.SaveState saveState)
    {
        if (!inTransition)
        {
            GameManager.Instance.Load(saveState, null);
        }
    }

    public void LoadGame(SaveSystem.Save save)
    {
        if (!inTransition)
        {
            GameManager.Instance.Load(save, null);
        }
    }

    public void EndTransiton()
    {
        inTransition = false;
    }
}
