/*
 * Fills a GridBase from a text mask looked up by key in a ConfigContext. With no mask, a single
 * fallback value from the object returned by __ncf015f57facec75eb80c0f98 is applied through
 * __n6a502fc09d2ea791a36e035b. Otherwise the tokens are read in order: 'c' tokens select columns,
 * 't' tokens select rows, and each numeric token applies its value to the current selection and
 * then clears it. A final pass over bngl either applies the fallback or adjusts cell 0,0. The
 * remaining methods scan cells through __n8406a869fb3f87c6a2d39ec3 for extreme values.
 */
using System;

namespace GemBox.Document
{
    internal sealed class TableGrid : GridBase
    {
        public TableGrid(int rows, int columns, byte plainValue) : base(rows, columns, plainValue)
        {
        }

        public TableGrid(int rows, int columns, byte plainValue, ConfigContext dataProvider,
            string dataKey) : base(rows, columns, plainValue)
        {
            string mask = dataProvider.__n6cef86b170417ed919a3684d(dataKey);
            if (mask == null)
            {
                string value = dataProvider.__ncf015f57facec75eb80c0f98()
                    .__n6cef86b170417ed919a3684d(dataKey);
                try
                {
                    __n6a502fc09d2ea791a36e035b(int.Parse(value));
                }
                catch (FormatException)
                {
                    // A fallback that does not parse as an integer is reported as an
                    // ArgumentException naming the key and the bad value.
                    throw new ArgumentException("BorderOuterProperties." + dataKey
                                                                         + " contains an invalid value " + value);
                }

                // With no mask, only the fallback is applied, and both the token loop and the
                // final check are skipped.
                return;
            }

            var patterns = new ByteText.TokenReader(mask);
            byte rangeType = 0; // 0 - single; 1 - column; 2 - row; 3 - rectangle
            bool[] selectedRows = null;
            bool[] selectedColumns = null;
            // Example: tokens "c…", "t…", "5" move rangeType from 1 to 3, so 5 goes to every cell
            // in both a selected row and a selected column. The order "t…", "c…" reaches 3 as
            // well. A repeated 'c' or 't' replaces its selection and, after a rectangle, drops
            // rangeType back to 1 or 2.
            while (patterns.bomz())
            {
                string pattern = patterns.bomx();
                switch (pattern[0])
                {
                    case 'c':
                        // Columns are resolved against bngk and rows against bngj, the same bounds
                        // the min/max scans use for columns and rows.
                        selectedColumns = GridBase.bngq(pattern, bngk);
                        rangeType = rangeType == 2 ? (byte) 3 : (byte) 1;
                        break;
                    case 't':
                        selectedRows = GridBase.bngq(pattern, bngj);
                        rangeType = rangeType == 1 ? (byte) 3 : (byte) 2;
                        break;
                    default:
                        int value;
                        try
                        {
                            // Any token not starting with 'c' or 't' must parse as an integer.
                            // Otherwise an ArgumentException quotes the key and the token.
                            value = int.Parse(pattern);
                        }
                        catch (FormatException)
                        {
                            throw new ArgumentException("BorderOuterProperties." + dataKey
                                                                                 + " contains an invalid value " + pattern);
                        }

                        // With no pending selection, the value goes to the same call used for the
                        // fallback.
                        if (rangeType == 0)
                        {
                            __n6a502fc09d2ea791a36e035b(value);
                        }
                        else if (rangeType == 2)
                        {
                            // Only indices flagged true receive the value, visited from the last
                            // index down.
                            for (int i = selectedRows.Length - 1; 0 <= i; i--)
                                if (selectedRows[i])
                                    __n650f120c2b60f189e064cbf6(i, value);
                        }
                        else if (rangeType == 1)
                        {
                            for (int i = selectedColumns.Length - 1; 0 <= i; i--)
                                if (selectedColumns[i])
                                    __n8536c05ee8079e0b2a1d6054(i, value);
                        }
                        else
                        {
                            for (int i = selectedRows.Length - 1; 0 <= i; i--)
                            for (int j = selectedColumns.Length - 1; 0 <= j; j--)
                                if (selectedRows[i] && selectedColumns[j])
                                    __n2f05703ea88f00ca6cc38898(i, j, value);
                        }

                        // Clearing the selection means a following number with no new 'c' or 't'
                        // token takes the single-value path.
                        rangeType = 0;
                        selectedRows = null;
                        selectedColumns = null;
                        break;
                }
            }

            // This check runs only when __nc71f1418ac0c47e0e77a2816 returns null. It counts the
            // cells of bngl still equal to 0 across all rows and columns.
            if (__nc71f1418ac0c47e0e77a2816() == null)
            {
                int numZeros = 0;
                for (int i = rows - 1; 0 <= i; i--)
                for (int j = columns - 1; 0 <= j; j--)
                    if (bngl[i][j] == 0)
                        numZeros++;

                if (numZeros != 0)
                {
                    // If at least one zero cell remains, the fallback value is parsed and applied
                    // just as in the no-mask case.
                    mask = dataProvider.__ncf015f57facec75eb80c0f98().__n6cef86b170417ed919a3684d(dataKey);
                    try
                    {
                        __n6a502fc09d2ea791a36e035b(int.Parse(mask));
                    }
                    catch (FormatException)
                    {
                        throw new ArgumentException("BorderOuterProperties." + dataKey
                                                                             + " contains an invalid value " + mask);
                    }
                }
                else
                {
                    // With no zero cells, the value from cell 0,0 is applied through
                    // __n6a502fc09d2ea791a36e035b. Depending on bngl[0][0]: code 1 clears matching
                    // codes down column 0 and nulls bngn[0]; code 2 clears them along row 0 and
                    // nulls bngo[0]; code 3 clears only cell 0,0 and nulls the "0x0" entry of
                    // bngp.
                    __n6a502fc09d2ea791a36e035b(__nfffd78629ca7e17da9e93c62(0, 0));
                    switch (bngl[0][0])
                    {
                        case 1:
                            for (int i = rows - 1; 0 <= i; i--)
                                if (bngl[i][0] == 1)
                                    bngl[i][0] = 0;

                            bngn[0] = null;
                            break;
                        case 2:
                            for (int i = columns - 1; 0 <= i; i--)
                                if (bngl[0][i] == 2)
                                    bngl[0][i] = 0;

                            bngo[0] = null;
                            break;
                        case 3:
                            bngl[0][0] = 0;
                            bngp["0x0"] = null;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// This is the starting value for the row and column minimum scans, so scanning zero cells
        /// returns Int32.MaxValue. The field is static and not readonly.
        /// </summary>
        protected internal static int InitialMinimum = Int32.MaxValue;

        /// <summary>
        /// The scan starts from bngm, so the result is never below it. For example, with bngm 0 and
        /// cell values 3 and 7, the result is 7.
        /// </summary>
        public int GetMaximum()
        {
            int max = (int)bngm;
            for (int i = 0; i < bngj; i++)
                for (int j = 0; j < bngk; j++)
                {
                    var value = (int)__n8406a869fb3f87c6a2d39ec3(i, j);
                    if (max < value)
                        max = value;
                }

            return max;
        }

        /// <summary>
        /// The scan starts from bngm, so the result is never above it even when every cell is
        /// larger.
        /// </summary>
        public int GetMinimum()
        {
            int min = (int)bngm;
            for (int i = 0; i < bngj; i++)
                for (int j = 0; j < bngk; j++)
                {
                    var value = (int)__n8406a869fb3f87c6a2d39ec3(i, j);
                    if (min > value)
                        min = value;
                }

            return min;
        }

        /// <summary>
        /// The scan starts at 0, so a column whose values are all negative reports 0, and so does
        /// an empty row range.
        /// </summary>
        public int GetColumnMaximum(int column)
        {
            var max = 0;
            for (int i = 0; i < bngj; i++)
            {
                var value = (int)__n8406a869fb3f87c6a2d39ec3(i, column);
                if (max < value)
                    max = value;
            }

            return max;
        }

        /// <summary>
        /// The scan starts at InitialMinimum, so with bngj equal to 0 the result is Int32.MaxValue.
        /// </summary>
        public int GetColumnMinimum(int column)
        {
            var min = InitialMinimum;
            for (int i = 0; i < bngj; i++)
            {
                var value = (int)__n8406a869fb3f87c6a2d39ec3(i, column);
                if (min > value)
                    min = value;
            }

            return min;
        }

        /// <summary>
        /// Like GetColumnMaximum but across the bngk columns of one row, starting at 0.
        /// </summary>
        public int GetRowMaximum(int row)
        {
            var max = 0;
            for (int i = 0; i < bngk; i++)
            {
                var value = (int)__n8406a869fb3f87c6a2d39ec3(row, i);
                if (max < value)
                    max = value;
            }

            return max;
        }

        /// <summary>
        /// Like GetColumnMinimum but across one row, returning InitialMinimum when bngk is 0.
        /// </summary>
        public int GetRowMinimum(int row)
        {
            var min = InitialMinimum;
            for (int i = 0; i < bngk; i++)
            {
                var value = (int)__n8406a869fb3f87c6a2d39ec3(row, i);
                if (min > value)
                    min = value;
            }

            return min;
        }
    }
}
