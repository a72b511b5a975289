/*
 * Formats a byte array as rows of 16 two-digit uppercase hex values for display, shortening long
 * arrays to their first and last 96 bytes.
 */
using System;
using System.Text;
using System.Xml.XPath;

namespace GemBox.Spreadsheet
{
    class Util
    {
        internal static string FormatByteArray(byte[] b)
        {
            int MAX_LEN = 96;
            StringBuilder result = new StringBuilder(MAX_LEN * 2);

            int iRow;
            // Arrays shorter than 192 bytes are printed whole.
            if (MAX_LEN * 2 > b.Length)
            {
                for (iRow = 0; iRow < b.Length; iRow++)
                {
                    if (iRow != 0 && (iRow % 16 == 0))
                        result.Append("\n");
                    result.Append(string.Format("{0:X2} ", b[iRow]));
                }
            }
            else
            {
                for (iRow = 0; iRow < MAX_LEN; iRow++)
                {
                    if (iRow != 0 && (iRow % 16 == 0))
                        result.Append("\n");
                    result.Append(string.Format("{0:X2} ", b[iRow]));
                }
                // For 300 bytes this prints the first 96, a note of 108 other bytes, then the last
                // 96; at exactly 192 there is no note.
                if (b.Length > MAX_LEN * 2)
                    result.Append(string.Format("\n   ...({0} other bytes here)....\n", b.Length - MAX_LEN * 2));
                for (iRow = 0; iRow < MAX_LEN; iRow++)
                {
                    // Row breaks restart here, so the tail also prints as six rows of 16.
                    if (iRow != 0 && (iRow % 16 == 0))
                        result.Append("\n");
                    result.Append(string.Format("{0:X2} ", b[b.Length - MAX_LEN + iRow]));
                }
            }

            return result.ToString();
        }

        internal static string FormatByteArray(byte[] b, int limit)
        {
            // Array.Copy throws if limit exceeds b.Length.
            byte[] copy = new byte[limit];
            Array.Copy(b, 0, copy, 0, limit);
            return FormatByteArray(copy);
        }
    }
}
