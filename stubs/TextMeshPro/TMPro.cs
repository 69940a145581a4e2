// Stand-in for TextMeshPro (com.unity.textmeshpro): a text, a dropdown's chosen value, and an input
// field that passes each typed character through its validator.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        public int value { get; set; }
    }

    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }

    public class TMP_InputField : MonoBehaviour
    {
        public string text { get; set; } = "";
        public int caretPosition { get; set; }
        public TMP_InputValidator inputValidator { get; set; }

        /// <summary>A typed character: the validator's text and caret are kept unless it refuses the character.</summary>
        internal void Append(char input)
        {
            string text = this.text;
            int pos = caretPosition;
            if (inputValidator.Validate(ref text, ref pos, input) != 0)
            {
                this.text = text;
                caretPosition = pos;
            }
        }
    }
}
