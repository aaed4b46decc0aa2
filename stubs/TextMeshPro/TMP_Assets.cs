// Stand-in for TextMeshPro's font and style sheet assets (not the real library): plain assets.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }

    public class TMP_StyleSheet : ScriptableObject
    {
    }
}
