// Stand-in for the Unity engine's ScreenCapture (not the real engine): nothing is rendered, so a capture is the opaque black screen at superSize times its size.
namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture(int superSize)
        {
            var texture = new Texture2D(Screen.width * superSize, Screen.height * superSize, TextureFormat.RGBA32, false);
            Color[] pixels = texture.GetPixels();
            System.Array.Fill(pixels, Color.black);
            texture.SetPixels(pixels);
            return texture;
        }
    }
}
