// Stand-in for the Unity engine's SpriteRenderer (not the real engine): holds a sprite and a tint; nothing is drawn.
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
