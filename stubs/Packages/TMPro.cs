// Stand-in for TextMesh Pro (TMPro): a text graphic that holds its string; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
        public float fontSize = 36;
        public bool enableAutoSizing;
    }
}
