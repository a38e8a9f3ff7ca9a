// Stand-in for TextMeshPro (TMPro): not the package, no text rendering. A TextMeshPro component
// keeps the values the scripts set.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions { Center }

    public class TextMeshPro : Component
    {
        public TextAlignmentOptions alignment;
        public float fontSize;
        public string text;
        public Color32 color;
    }
}
