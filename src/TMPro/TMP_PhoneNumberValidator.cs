/*
 * Formats digits typed into a TextMesh Pro input field into the pattern (ddd) ddd-dddd, and
 * rejects any other character by returning the null character.
 */
using System;
using UnityEngine;

namespace TMPro
{
    [Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            // Return if character is not between 0 and 9
            if (ch < 0x30 || ch > 0x39) return (char)0;

            // Get length before
            int length = text.Length;

            // The loop walks every index up to the old length, so pos ends at the last case's
            // value, while only the case equal to the old length appends text.
            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    // Traced: empty text and 5 give (5 with pos 2; after two more digits the
                    // length is 3, and case 3 adds the digit, a closing bracket and a space,
                    // setting pos to 6.
                    case 0: if (i == length) { text = "(" + ch; }; pos = 2; break;
                    case 1: if (i == length) { text += ch; }; pos = 2; break;
                    case 2: if (i == length) { text += ch; }; pos = 3; break;
                    case 3: if (i == length) { text += ch + ") "; }; pos = 6; break;
                    case 4: if (i == length) { text += ") " + ch; }; pos = 7; break;
                    case 5: if (i == length) { text += " " + ch; }; pos = 7; break;
                    case 6: if (i == length) { text += ch; }; pos = 7; break;
                    case 7: if (i == length) { text += ch; }; pos = 8; break;
                    case 8: if (i == length) { text += ch + "-"; }; pos = 10; break;
                    case 9: if (i == length) { text += "-" + ch; }; pos = 11; break;
                    case 10: if (i == length) { text += ch; }; pos = 11; break;
                    case 11: if (i == length) { text += ch; }; pos = 12; break;
                    case 12: if (i == length) { text += ch; }; pos = 13; break;
                    // From length 14 up no case appends, so the text is left as it is while pos
                    // stays 14.
                    case 13: if (i == length) { text += ch; }; pos = 14; break;
                }
            }

            return ch;
        }
    }
}
