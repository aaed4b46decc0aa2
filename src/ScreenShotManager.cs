/*
 * Saves screen captures as PNG files under Application.dataPath/Screenshots and switches a filter
 * camera between three layer-mask presets. Every capture is deferred to the end of the frame
 * through a coroutine, because ReadPixels copies from the active render target, which then holds
 * the finished frame. The texture is handed to SaveTexture, which picks a file name that does not
 * overwrite an existing file.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

public class ScreenShotManager : MonoBehaviour
{
    private void StartAtEndOfFrame(UnityAction action)
    {
        StartCoroutine(EndOfFrameCoroutine(action));
    }

    private IEnumerator EndOfFrameCoroutine(UnityAction action)
    {
        yield return new WaitForEndOfFrame();
        action.Invoke();
    }

    private Camera Cam
    {
        get
        {
            return Camera.main;
        }
    }

    /// <summary>
    /// Appends the extension if missing. If the file exists, a number is inserted before the
    /// extension and counted up: "Shot" gives "Shot.png", then "Shot 1.png", "Shot 2.png" and so
    /// on.
    /// </summary>
    private string ValidPath(string name, string extension)
    {
        string path = Application.dataPath + "/Screenshots/" + name;
        if (!path.EndsWith("." + extension))
        {
            path += "." + extension;
        }
        if (!File.Exists(path))
        {
            return path;
        }
        int number = 1;
        // This is where ".png" starts in the path, so the suffix lands just before the dot.
        int index = path.Length - (extension.Length + 1);
        while (true)
        {
            string newPath = path.Insert(index, " " + number.ToString());
            if (!File.Exists(newPath))
            {
                return newPath;
            }
            number++;
        }
    }

    /// <summary>
    /// Makes the folder when it is missing, and releases the texture once written.
    /// </summary>
    private void SaveTexture(Texture2D texture, string path)
    {
        byte[] bytes = texture.EncodeToPNG();
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
        Destroy(texture);
    }

    /// <summary>
    /// Sizes below 1 are raised to 1 so the texture can be created. The read starts at the
    /// bottom-left of the screen.
    /// </summary>
    private void TakeScreenshot(int width, int height, UnityAction<Texture2D> action = null)
    {
        height = Mathf.Max(height, 1);
        width = Mathf.Max(width, 1);
        Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        Rect rect = new Rect(0, 0, width, height);
        texture.ReadPixels(rect, 0, 0);
        texture.Apply();
        action?.Invoke(texture);
    }

    /// <summary>
    /// Reads the rect into a full-screen-sized texture at its origin, then copies the bottom-left
    /// block of the rect's size into a new texture. For example, rect (100, 50, 400, 300) yields a
    /// 400×300 texture of that screen area.
    /// </summary>
    private void TakeScreenshot(int width, int height, Rect rect, UnityAction<Texture2D> action = null)
    {
        height = Mathf.Max(height, 1);
        width = Mathf.Max(width, 1);
        int cutHeigth = Mathf.Max((int)rect.height, 1);
        int cutWidth = Mathf.Max((int)rect.width, 1);
        Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        texture.ReadPixels(rect, 0, 0);
        texture.Apply();
        Color[] pix = texture.GetPixels(0, 0, cutWidth, cutHeigth);
        Destroy(texture);
        texture = new Texture2D(cutWidth, cutHeigth, TextureFormat.ARGB32, false);
        texture.SetPixels(pix);
        action?.Invoke(texture);
    }

    public void SaveScreenshot(string name = "Screenshot")
    {
        // The file path is chosen only when the capture is saved, so the existence check sees
        // files written by earlier captures.
        UnityAction<Texture2D> textureAction = (screenshotTexture) => SaveTexture(screenshotTexture, ValidPath(name, "png"));
        UnityAction action = () => TakeScreenshot(Screen.width, Screen.height, textureAction);
        StartAtEndOfFrame(action);
    }

    public void SaveScreenshot(Rect rect, string name = "Screenshot")
    {
        UnityAction<Texture2D> textureAction = (screenshotTexture) => SaveTexture(screenshotTexture, ValidPath(name, "png"));
        UnityAction action = () => TakeScreenshot(Screen.width, Screen.height, rect, textureAction);
        StartAtEndOfFrame(action);
    }

    /// <summary>
    /// The engine renders the screen at the factor times its size, so a factor of 2 on a 1920×1080
    /// screen gives a 3840×2160 image. The factor is rounded to a whole number of at least 1.
    /// </summary>
    public void SaveScreenshotSize(string name = "Screenshot", float sizeFactor = 2)
    {
        UnityAction<Texture2D> textureAction = (screenshotTexture) => SaveTexture(screenshotTexture, ValidPath(name, "png"));
        UnityAction action = () => textureAction(ScreenCapture.CaptureScreenshotAsTexture(Mathf.Max(1, Mathf.RoundToInt(sizeFactor))));
        StartAtEndOfFrame(action);
    }

    public Camera filterCamera;
    public GameObject filtersContainer;
    public GameObject paranormalFilter;
    public LayerMask paranormalLayer;
    public GameObject pastFilter;
    public LayerMask pastLayer;
    public GameObject lieFilter;
    public LayerMask lieLayer;
    /// <summary>
    /// Each filter setter first turns off the filter manager's filter if it is on. This setter
    /// hides the filter container and camera. The other setters show exactly one filter object and
    /// set the camera's culling mask to the matching layers, so the camera renders only those
    /// layers.
    /// </summary>
    public void SetFiltersNone()
    {
        if (GameManager.Instance.filterManager.UseFilter)
        {
            GameManager.Instance.filterManager.UseFilter = false;
        }
        filtersContainer.SetActive(false);
        filterCamera.gameObject.SetActive(false);
    }

    public void SetParanormal()
    {
        if (GameManager.Instance.filterManager.UseFilter)
        {
            GameManager.Instance.filterManager.UseFilter = false;
        }
        filtersContainer.SetActive(true);
        filterCamera.gameObject.SetActive(true);
        paranormalFilter.SetActive(true);
        pastFilter.SetActive(false);
        lieFilter.SetActive(false);
        filterCamera.cullingMask = paranormalLayer;
    }

    public void SetPast()
    {
        if (GameManager.Instance.filterManager.UseFilter)
        {
            GameManager.Instance.filterManager.UseFilter = false;
        }
        filtersContainer.SetActive(true);
        filterCamera.gameObject.SetActive(true);
        paranormalFilter.SetActive(false);
        pastFilter.SetActive(true);
        lieFilter.SetActive(false);
        filterCamera.cullingMask = pastLayer;
    }

    public void SetLie()
    {
        if (GameManager.Instance.filterManager.UseFilter)
        {
            GameManager.Instance.filterManager.UseFilter = false;
        }
        filtersContainer.SetActive(true);
        filterCamera.gameObject.SetActive(true);
        paranormalFilter.SetActive(false);
        pastFilter.SetActive(false);
        lieFilter.SetActive(true);
        filterCamera.cullingMask = lieLayer;
    }
}
