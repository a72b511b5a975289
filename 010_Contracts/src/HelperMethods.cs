/*
 * Replaces bracketed placeholders such as "[Key]" in spreadsheet text and lists the placeholders
 * found. ReplaceTextInCell chooses between an expression-engine replacement and a plain bracket
 * scan. ReplaceHeaderFooterCellValue applies the plain scan to a worksheet's default-page header
 * and footer sections. The remaining helpers split a machine string on '@' and format a pipe name.
 */
using Contracts.Expressions.Properties;
using GemBox.Spreadsheet;
using System.Collections.Generic;
using System.Linq;

namespace Contracts
{
    public static class HelperMethods
    {
        public static bool ReplaceTextInCell(object source_obj, Dictionary<string, string> place_holders, out string result, bool use_new_replace)
        {
            if(use_new_replace)
            {
                return ReplaceTextInCell_New(source_obj, place_holders, out result);
            }
            return ReplaceTextInCell_Old(source_obj, place_holders, out result);
        }

        private static bool ReplaceTextInCell_New(object source_obj, Dictionary<string, string> place_holders, out string result)
        {
            string source = source_obj?.ToString();

            SimpleExpressionEngine eng = new SimpleExpressionEngine("[", "]");
            eng.ParserParams.return_unmodified_tag_if_no_match = true;
            eng.ParserParams.allow_variables_inside_if_statements = true;
            result = eng.ProcessInputForVariables(source, place_holders, true);

            // Reports a change by comparing the string values of the output and the source.
            return result != source;
        }

        private static bool ReplaceTextInCell_Old(object source_obj, Dictionary<string, string> place_holders, out string result)
        {
            string source = source_obj?.ToString();

            bool has_changed = false;
            result = source;

            // Null, empty or whitespace-only input is returned as it is, and the method reports no
            // change.
            if (string.IsNullOrWhiteSpace(source))
            {
                return false;
            }

            int pos = 0;
            while (pos <= result.Length)
            {
                pos = result.IndexOf("[", pos, System.StringComparison.Ordinal);
                if (pos < 0)
                {
                    break;
                }
                int end_pos = result.IndexOf("]", pos, System.StringComparison.Ordinal);
                if (end_pos < 0)
                {
                    break;
                }
                // For example, "Rev [R] of [X]" with R mapped to "B" becomes "Rev B of [X]". The
                // scan then resumes after "B" at index 5, so replacement text is never scanned
                // again.
                string key = result.Substring(pos + 1, end_pos - pos - 1);
                if (place_holders.ContainsKey(key))
                {
                    result = result.Substring(0, pos) + place_holders[key] + result.Substring(end_pos + 1);
                    pos += place_holders[key].Length;
                    has_changed = true;
                }
                else
                {
                    // For an unknown key, the scan moves forward by the key's length, or by 1 for
                    // "[]". In the example, [X] at index 9 moves the scan to 10, no further '[' is
                    // found, and the method returns true.
                    pos += System.Math.Max(end_pos - pos - 1, 1);
                }
            }
            return has_changed;
        }

        /// <summary>
        /// Does nothing when the sheet is null or has no headers or footers. It always uses the
        /// plain bracket scan and writes back only the sections whose text changed.
        /// </summary>
        public static void ReplaceHeaderFooterCellValue(ExcelWorksheet ws, Dictionary<string, string> place_holders)
        {
            if (ws == null ||
                !ws.HasHeadersFooters)
            {
                return;
            }
            if (place_holders == null)
            {
                // An empty dictionary lets every section be scanned without a null lookup; all
                // placeholders then stay unchanged.
                place_holders = new Dictionary<string, string>();
            }
            SheetHeaderFooter hf = ws.HeadersFooters;

            string str;
            if (ReplaceTextInCell(hf.DefaultPage.Header.RightSection.Content, place_holders, out str, false))
            {
                hf.DefaultPage.Header.RightSection.Content = str;
            }

            if (ReplaceTextInCell(hf.DefaultPage.Header.CenterSection.Content, place_holders, out str, false))
            {
                hf.DefaultPage.Header.CenterSection.Content = str;
            }

            if (ReplaceTextInCell(hf.DefaultPage.Header.LeftSection.Content, place_holders, out str, false))
            {
                hf.DefaultPage.Header.LeftSection.Content = str;
            }

            if (ReplaceTextInCell(hf.DefaultPage.Footer.RightSection.Content, place_holders, out str, false))
            {
                hf.DefaultPage.Footer.RightSection.Content = str;
            }

            if (ReplaceTextInCell(hf.DefaultPage.Footer.CenterSection.Content, place_holders, out str, false))
            {
                hf.DefaultPage.Footer.CenterSection.Content = str;
            }

            if (ReplaceTextInCell(hf.DefaultPage.Footer.LeftSection.Content, place_holders, out str, false))
            {
                hf.DefaultPage.Footer.LeftSection.Content = str;
            }
        }

        public static List<string> GetCellPlaceHolders(string cell_val)
        {
            List<string> place_holders = new List<string>();
            if(!string.IsNullOrEmpty(cell_val))
            {
                List<string> ls = ExtractPlaceHolders(cell_val);
                if(ls.Any())
                {
                    place_holders.AddRange(ls);
                }
            }
            return place_holders;
        }

        /// <summary>
        /// Returns the text between each '[' and the next ']', keeping duplicates and keys the
        /// dictionary may not hold. "[A] and [B" gives only "A" because the second bracket never
        /// closes, and "[a[b]" gives "a[b".
        /// </summary>
        public static List<string> ExtractPlaceHolders(string cell_val)
        {
            List<string> ph = new List<string>();

            if (string.IsNullOrWhiteSpace(cell_val))
            {
                return ph;
            }

            int pos = cell_val.IndexOf("[");
            while(pos >= 0)
            {
                int end_pos = cell_val.IndexOf("]", pos);
                if(end_pos < 0)
                {
                    break;
                }
                string key = cell_val.Substring(pos + 1, end_pos - pos - 1);
                ph.Add(key);
                pos = cell_val.IndexOf("[", end_pos);
            }            
            return ph;            
        }

        /// <summary>
        /// Returns the part after the first '@' with trailing spaces removed, so "user@host " gives
        /// "host". Without an '@', the whole string is returned, trimmed. A null argument throws.
        /// </summary>
        public static string GetMachineNameFromMachine(string machine)
        {
            string[] res = machine.Split('@');
            if (res.Length >= 2)
            {
                return res[1].TrimEnd(' ');
            }
            if(res.Length == 1)
            {
                return res[0].TrimEnd(' ');
            }
            return "Unknown";
        }

        /// <summary>
        /// Joins a fixed prefix, the major version and the process id with underscores, so version
        /// 3 and process 1200 give the prefix followed by "_3_1200".
        /// </summary>
        public static string GetMainClientPipeName(int version_major, int main_client_process_id)
        {
            return string.Format("oblazoSynergy_{0}_{1}", version_major, main_client_process_id);
        }
    }
}
