/*
 * Lays text out as a grid of cells. Words are placed character by character at rising positions,
 * which are the dictionary keys and serve as rows. When the next word would pass the holder's
 * limit, the remaining positions get blanks and a new column starts at position 0. Trailing
 * all-blank rows are then trimmed, and columns are shifted down unless the option set is Left.
 * Cells are then streamed row by row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class CellLayout2
{
    internal static IEnumerable<Cell> CreateCellSequence(string a, IPropertyHolder b)
    {
        var c = SplitWords(a);
        var d = new Dictionary<int, List<Cell>>();
        int e = 0;
        int f;

        for (f = 0; f < c.Count; f++) {
            // Example with limit 5: "ab " fills positions 0-2 and e becomes 3; "cde " gives 3+4 >
            // 5, so positions 3 and 4 get blanks and the word starts a new column at position 0.
            if ((e + c[f].Length) > b.__n58c4bfddca8571bd8a7177ffe()) {
                // A word longer than the limit on an empty column pushes e past the limit, so
                // FillCells adds no blanks and the word overruns the limit in its own column.
                if (e == 0)
                    e += c[f].Length;

                FillCells(ref e, b.__n58c4bfddca8571bd8a7177ffe(), d);
                e = 0;
            }

            for (int g = 0; g < c[f].Length; g++) {
                CharsetDetector h = c[f][g] == ' ' ? CreateBlankCell() : CreateCharCell(c[f][g]);

                // A later column puts a blank separator before its cell, so columns stay at even
                // indexes as AlignCells expects.
                if (!d.ContainsKey(e + g)) {
                    d[e + g] = new List<Cell> { h };
                } else {
                    d[e + g].Add(CreateBlankCell());
                    d[e + g].Add(h);
                }
            }

            e += c[f].Length;
        }

        FillCells(ref e, b.__n58c4bfddca8571bd8a7177ffe(), d);
        TrimTrailingBlankRows(d);
        AlignCells(b, d);

        foreach (KeyValuePair<int, List<Cell>> item in d)
            foreach (Cell caps in item.Value)
                yield return caps;
    }

    /// <summary>
    /// Each separator ends a word, even an empty one; a space stays on the end of its word while CR
    /// and LF are dropped, so "a\r\nb" gives "a", "", "b".
    /// </summary>
    private static List<string> SplitWords(string a)
    {
        var b = new List<string>();
        var c = new char[] { ' ', '\n', '\r' };
        string d = string.Empty;

        for (int e = 0; e < a.Length; e++) {
            if (c.Contains(a[e])) {
                if (a[e] == ' ') {
                    d += a[e].ToString();
                }

                b.Add(d);
                d = string.Empty;
            } else {
                d += a[e].ToString();
            }
        }

        if (!string.IsNullOrEmpty(d)) {
            b.Add(d);
        }

        return b;
    }

    private static void FillCells(ref int a, int b, Dictionary<int, List<Cell>> c)
    {
        for (; a < b; a++) {
            if (!c.ContainsKey(a))
                c[a] = new List<Cell>();

            c[a].Add(CreateBlankCell());
        }
    }

    private static void TrimTrailingBlankRows(Dictionary<int, List<Cell>> a)
    {
        // Keys run 0..Count-1 as the layout builds them; removal goes from the highest key down
        // and stops at the first row with any non-blank cell.
        for (int b = a.Count - 1; b >= 0; --b) {
            if (!a[b].TrueForAll(c =>
                c is CharsetDetector d && d.uii() == StringTable.GetLabel(-535622646)))
                break;

            a.Remove(b);
        }
    }

    private static void AlignCells(IPropertyHolder a, Dictionary<int, List<Cell>> b)
    {
        if (a.GetOptionSet() == VerticalAlignment4.Left || b.Count == 0)
            return;

        // Lists hold 2n-1 entries for n columns, so this is the column count; for example, 5
        // entries give 3 columns.
        int max = b.Values.Max(row => row.Count) / 2 + 1;
        var c = new Dictionary<int, ColumnState>();

        // The scan goes from the bottom row up. A column's offset starts one past its lowest row
        // and drops by one per blank cell until content is found, which leaves the column's used
        // height.
        for (int d = b.Count - 1; d >= 0; --d) {
            for (int e = 0; e < b[d].Count; e += 2) {
                if (!c.ContainsKey(e)) {
                    var r = new ColumnState();
                    r.SetFilled(false);
                    r.SetOffset(d + 1);
                    c[e] = r;
                }

                if (!c[e].IsFilled()) {
                    if (b[d][e] is CharsetDetector f && f.uii() == StringTable.GetLabel(-535622646)) {
                        var g = c[e];
                        int h = g.GetOffset();

                        g.SetOffset(h - 1);
                    } else {
                        c[e].SetFilled(true);
                    }
                }

                if (c.Values.Count(i => i.IsFilled()) == max)
                    break;
            }
        }

        for (int i = 0; i < c.Count * 2; i += 2) {
            int h = b.Count - c[i].GetOffset();
            // h counts the column's trailing blank rows. With 5 rows and content ending at row 2,
            // h is 2, so Center shifts by 1 and any other non-Left option shifts by 2.
            int j = a.GetOptionSet() == VerticalAlignment4.Center ? h / 2 : h;

            if (j > 0) {
                for (int d = 0; d < j; d++) {
                    for (int k = b.Count - 1; k > 0; --k) {
                        b[k][i] = b[k - 1][i];
                    }
                    b[0][i] = CreateBlankCell();
                }
            }
        }
    }

    private static CharsetDetector CreateBlankCell()
    {
        // Blank cells carry the label text that TrimTrailingBlankRows and AlignCells compare
        // against to recognise blanks.
        CharsetDetector a = new CharsetDetector(StringTable.GetLabel(-535622646), true, null);

        a.uig(true);
        a.uie(BidiClass.WhiteSpace);

        return a;
    }

    private static CharsetDetector CreateCharCell(char a)
    {
        CharsetDetector b = new CharsetDetector($"{a}", true, null);
        b.uig(true);

        return b;
    }

    private sealed class ColumnState
    {
        int offset;
        bool filled;

        public int GetOffset() => offset;
        public void SetOffset(int a) => offset = a;
        public bool IsFilled() => filled;
        public void SetFilled(bool a) => filled = a;
    }
}
