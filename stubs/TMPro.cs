// Stand-in for TextMeshPro, which cannot run here: the texts are kept, and the host in example/ prints them.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }

    public class TMP_InputField : Component
    {
        public string text = "";
    }
}
