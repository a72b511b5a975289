/*
 * Computes the next revision value of an attribute in one of three forms: a number, a letter
 * sequence, or the next item of an enumerated list. Each method reads attrib.value, changes it in
 * place when it exists, and returns it. When there is no value, a new one is returned without
 * being stored on the attribute.
 */
using Contracts.Data;
using System;
using System.Linq;

namespace Contracts
{
    public static class IncrementRevisionAttributeHelper
    {
        /// <summary>
        /// A missing value counts as 0, so the first result is 1. Values that cannot be converted
        /// to Int64 make Convert throw.
        /// </summary>
        public static AttributeValue IncrementAttributeInteger(AttributeInfo attrib)
        {
            AttributeValue attrib_val = attrib.value;
            if (attrib_val == null)
            {
                attrib_val = new AttributeValue();
                attrib_val.Value = 0;
            }
            else if (attrib_val.Value == null)
            {
                attrib_val.Value = 0;
            }
            long l = Convert.ToInt64(attrib_val.Value);
            l++;
            attrib_val.Value = l;
            return attrib_val;
        }

        /// <summary>
        /// A missing value starts at "A" without being incremented. Numeric text is incremented as
        /// a number and stored as a long; anything else is treated as a letter sequence.
        /// </summary>
        public static AttributeValue IncrementAttributeString(AttributeInfo attrib)
        {
            AttributeValue attrib_val = attrib.value;
            if (attrib_val == null)
            {
                attrib_val = new AttributeValue();
                attrib_val.Value = "A";
                return attrib_val;
            }
            if (attrib_val.Value == null)
            {
                attrib_val.Value = "A";
                return attrib_val;
            }
            long l;
            if (long.TryParse(attrib_val.Value.ToString(), out l))
            {
                l++;
                attrib_val.Value = l;
            }
            else
            {
                int val = GetValueFromName(attrib_val.Value.ToString());
                val++;
                attrib_val.Value = GetNameFromValue(val);
            }
            return attrib_val;
        }

        /// <summary>
        /// Converts back to letters in the same base-26 scheme, which has no zero digit. 53 gives
        /// modVal 0 ('A') and then 2; 2 gives modVal 1 ('B') and then 0, so the result is "BA".
        /// </summary>
        private static string GetNameFromValue(int val)
        {
            int iVal = val;
            string str = string.Empty;

            while (iVal > 0)
            {
                int modVal = (iVal - 1) % 26;
                str = Convert.ToChar(65 + modVal).ToString() + str;
                iVal = (iVal - modVal) / 26;
            }
            return str;
        }

        /// <summary>
        /// Reads the letters as base-26 digits where A=1 and Z=26, ignoring case: "Z" is 26, "AA"
        /// is 27 and "AZ" is 52.
        /// </summary>
        private static int GetValueFromName(string name)
        {
            char[] ch = name.ToUpperInvariant().ToCharArray();
            int val = 0;
            for (int i = 0; i < ch.Length; i++)
            {
                val *= 26;
                val += ((ch[i] - 65) + 1);
            }
            return val;
        }

        /// <summary>
        /// A missing value or missing enum_id starts at the first item and fails if the list is
        /// empty. Otherwise the value moves to the next item and stays at the last item instead of
        /// wrapping.
        /// </summary>
        public static AttributeValue IncrementAttributeList(AttributeInfo attrib)
        {
            AttributeValue cur_val = attrib.value;
            if (cur_val == null)
            {
                cur_val = new AttributeValue();
                cur_val.enum_id = attrib.enum_items.First().id;
            }
            else if (cur_val.enum_id == null)
            {
                cur_val.enum_id = attrib.enum_items.First().id;
            }
            else
            {
                // If the current id is not in the list, IndexOf returns -1, so the value moves to
                // the first item.
                AttributeEnumItem curr_enum_item = attrib.enum_items.FirstOrDefault(x => x.id == cur_val.enum_id);
                int v2 = attrib.enum_items.IndexOf(curr_enum_item);
                v2++;
                if (attrib.enum_items.Count <= v2)
                {
                    return cur_val;
                }
                cur_val.enum_id = attrib.enum_items[v2].id;
                cur_val.Value = attrib.enum_items[v2].value;
            }
            return cur_val;
        }
    }
}
