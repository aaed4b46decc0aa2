using UnityEngine;

/// <summary>
/// Sets a scene going, after the boot and after each load: GameManager.Load leaves the mode at
/// loading and the transition screen closed.
/// </summary>
public static class SceneSetter
{
    public static void SceneStart()
    {
        GameManager gameManager = GameManager.Instance;

        // The camera lives with GameManager across scenes, so the new scene's canvases get it here.
        GiveMainCameraToCanvas.SetCameras();

        if (gameManager.transitionScreenManager)
        {
            gameManager.transitionScreenManager.OpenScreen(TransitionScreenManager.TransitionType.Slide, true);
        }
        // The curtains in back open with the screen.
        if (gameManager.transitionAnimator)
        {
            gameManager.transitionAnimator.SetBool("Open", true);
        }
        // The phone also lives with GameManager: after a load, its folders show the loaded save.
        if (gameManager.IsLoading && gameManager.picturesManager)
        {
            gameManager.picturesManager.Initialize();
        }

        gameManager.Mode = GameManager.GameMode.exploration;
    }
}
