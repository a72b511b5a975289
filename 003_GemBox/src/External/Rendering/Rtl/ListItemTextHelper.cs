/*
 * Rewrites list label text for right-to-left display by moving a trailing period or closing
 * parenthesis to the front of each Text that sits directly inside one of the item's FormattedText
 * elements.
 */
using System;

using External.Rendering.DocumentObjectModel;

namespace External.Rendering.Rtl
{
    class ListItemTextHelper
    {
        public static void Correct(ListItem listItem)
        {
            foreach (ParagraphElement paraEl in listItem.Elements)
            {
                if (paraEl is FormattedText formatted)
                {
                    foreach (ParagraphElement paraEl2 in formatted.Elements)
                    {
                        if (paraEl2 is Text text) { text.Content = CorrectString(text.Content); }
                    }
                }
            }
        }

        private static string CorrectString(string textContent)
        {
            // https://support.microsoft.com/en-us/kb/323270

            if (textContent.EndsWith("."))
            {
                // Example: "1." becomes ".1" and "a)" becomes "(a", with the closing parenthesis
                // turned into an opening one; any other text, including an empty string, is
                // returned unchanged.
                return '.' + textContent.Substring(0, textContent.Length - 1);
            }
            if (textContent.EndsWith(")"))
            {
                return '(' + textContent.Substring(0, textContent.Length - 1);
            }

            return textContent;
        }
    }
}
