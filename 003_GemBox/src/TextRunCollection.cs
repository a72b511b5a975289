/*
 * Holds a text's runs in order together with sparse break information. It answers position queries
 * by moving a shared cursor, currentIndex, back or forward from the last run found instead of
 * searching from the start, so queries at nearby positions in sequence stay short. GetRunAt and
 * GetRunBefore trim the run that holds the position so that it starts or ends exactly there. The
 * cursor is mutable state shared by all queries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class TextRunCollection : IEnumerable<TextRun3>, IEnumerable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly TextRun3[] runs;
    /// <summary>
    /// breakInfos[i] belongs to breakIndices[i]; FindBreakInfo relies on the two arrays lining up.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int[] breakIndices;                // Assumed to be sorted!
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ICellStyle[] breakInfos;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int currentIndex;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string text;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly jll language;

    internal TextRunCollection(string a, jll b, TextRun3[] c, int[] d, ICellStyle[] e)
    {
        text = a;
        language = b;
        runs = c;
        breakIndices = d;
        breakInfos = e;
    }

    public string GetText() => text;
    public jll GetLanguage() => language;

    public int GetRunCount() => runs.Length;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public TextRun3 this[int a] => runs[a];

    /// <summary>
    /// Returns the run from a onward. If a falls inside a run, a new TextRun3 starts at a with its
    /// length cut by the skipped part. Example: phx 5 and phy 10 with a = 8 give start 8 and length
    /// 7.
    /// </summary>
    public TextRun3 GetRunAt(int a)       // Expects valid argument.
    {
        TextRun3 c = FindRun(a);
        if (c.phx() != a)
            return new TextRun3(a, c.phy() - (a - c.phx()), c.phz(), c.pia(), c.pib());
        return c;
    }
    /// <summary>
    /// Returns the run that ends at a: it finds the run holding a - 1 and cuts its length to a -
    /// phx, passing this collection as the last argument. Example: phx 5 and phy 10 with a = 8 give
    /// start 5 and length 3.
    /// </summary>
    public TextRun3 GetRunBefore(int a)
    {
        int b = a - 1;
        if (b < 0)      // If a == 0.
            return default;

        TextRun3 c = FindRun(b);
        int b1 = a - c.phx();

        if (c.phy() != b1)
            return new TextRun3(c.phx(), b1, c.phz(), c.pia(), this);

        return c;
    }
    public ICellStyle FindBreakInfo(int a)
    {
        // Only exact positions match; a negative BinarySearch result means there is no break info
        // at a.
        int lo = Array.BinarySearch(breakIndices, a);
        if (lo < 0)
            return null;
        return breakInfos[lo];
    }
    /// <summary>
    /// Moves the cursor down while the run starts after a, then up while a is at or past the run's
    /// end, stopping at the last run. The cursor stays where the run was found, so the next call
    /// starts from there.
    /// </summary>
    private TextRun3 FindRun(int a)      // Expects valid argument.
    {
        TextRun3 nextCollection = runs[currentIndex];

        while (nextCollection.phx() > a)
            nextCollection = runs[--currentIndex];

        while (nextCollection.phx() + nextCollection.phy() <= a
            && currentIndex + 1 < runs.Length)
        {
            nextCollection = runs[++currentIndex];
        }

        return nextCollection;
    }

    public bool IsPrecededBySpace(int a)
    {
        if (a == 0)
            return false;
        return char.IsWhiteSpace(GetText()[a - 1]);
    }

    // IEnumerable.

    public RunEnumerator<TextRun3> CreateEnumerator() => new RunEnumerator<TextRun3>(runs, runs.Length);
    IEnumerator<TextRun3> IEnumerable<TextRun3>.GetEnumerator() => CreateEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => CreateEnumerator();
}
