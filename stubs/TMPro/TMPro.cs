// Stand-in for TextMesh Pro (TMPro): text components keeping their text and colour; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text { get; set; } = "";

        public float alpha { get => color.a; set => color = color.Alpha(value); }
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
