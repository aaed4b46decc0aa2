/*
 * Keeps a static list of enabled instances so that SetCameras can give every listed canvas the
 * camera held by GameManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class GiveMainCameraToCanvas : MonoBehaviour
{
    public static List<GiveMainCameraToCanvas> Instances = new List<GiveMainCameraToCanvas>();
    
    public Canvas canvas;

    public void SetCamera()
    {
        canvas.worldCamera = GameManager.Instance.cameraMovement.cam;
    }

    private void OnEnable()
    {
        Instances.Add(this);
    }

    private void OnDisable()
    {
        Instances.Remove(this);
    }

    public static void SetCameras()
    {
        // Only instances enabled at call time are updated; ones enabled later need SetCamera
        // themselves.
        foreach (var instance in Instances)
        {
            instance.SetCamera();
        }
    }
}
