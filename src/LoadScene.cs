/*
 * Moves the player to a target scene and gate through GameManager.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour
{
    public string targetScene;
    public string targetGate;

    public void Load()
    {
        GameManager.Instance.MoveToScene(targetScene, targetGate);
    }
}
