// Stand-in for TextMesh Pro's text components (TMPro; plug-in, not rebuilt): UI graphics that keep their text; nothing
// is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
