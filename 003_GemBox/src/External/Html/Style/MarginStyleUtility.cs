/*
 * Parses the margin shorthand by splitting the value into tokens and accepting up to four that are
 * each auto or a number with a unit, as judged by TryParseUnit. The collected tokens go to
 * SetQuadValues, which assigns them to the four margin names in top, right, bottom, left order.
 * Any invalid token or a fifth token abandons the whole value.
 */
namespace External.Html.Style
{
    using System;
    using System.Collections.Generic;

    internal static class MarginStyleUtility
    {
        private static readonly string[] Names = new string[] { "margin-top", "margin-right", "margin-bottom", "margin-left" };

        private static bool IsMargin(string value)
        {
            string str2;
            double num;
            if (!(value == "auto") && !StyleUtility.TryParseUnit(value, out num, out str2))
            {
                return false;
            }
            return true;
        }

        public static void ReadMargin(string value, HtmlElementStyle htmlElementStyle, StyleValueOptions styleValueOptions)
        {
            if (!StyleUtility.IsGlobalValue(value, htmlElementStyle, Names, styleValueOptions))
            {
                List<string> values = new List<string>(4);
                foreach (string str in StyleUtility.Split(value))
                {
                    // A fifth token arrives when Count is already 4, so "1px 2px 3px 4px 5px"
                    // returns here without setting any margin.
                    if (!IsMargin(str) || (values.Count == 4))
                    {
                        return;
                    }
                    values.Add(str);
                }
                StyleUtility.SetQuadValues(values, Names, htmlElementStyle, styleValueOptions);
            }
        }
    }
}
