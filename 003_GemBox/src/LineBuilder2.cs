using System;
using System.Numerics;

/// <summary>
/// Organizes a flow of glyph runs and embedded objects for a line of shaped text.
/// </summary>
internal sealed class LineBuilder2 : IChartModel
{
    /// <summary>
    /// Width of the last glyph entry so far; AppendGlyphs uses it to find where a following run
    /// must start before it can be merged.
    /// </summary>
    private double lastRunWidth;

    private int start;
    private int length;
    private TextRunCollection runs;

    private readonly ItemList3<TextRunEntry> entries = new ItemList3<TextRunEntry>();
    private readonly ItemList3<GlyphRun3> glyphRuns = new ItemList3<GlyphRun3>();
    private readonly ItemList3<Boundary> boundaries = new ItemList3<Boundary>();

    /// <summary>
    /// Initializes a new <see cref="LineBuilder2"/> instance.
    /// </summary>
    public LineBuilder2()
    {
    }

    /// <summary>
    /// Gets the current text offset for this <see cref="LineBuilder2"/> instance.
    /// </summary>
    public int GetStart()
    {
        return start;
    }

    private void SetStart(int a)
    {
        start = a;
    }

    /// <summary>
    /// Gets the number of collected characters for this <see cref="LineBuilder2"/> instance.
    /// </summary>
    public int GetLength()
    {
        return length;
    }

    private void SetLength(int a)
    {
        length = a;
    }

    /// <summary>
    /// Gets the text run collection this <see cref="LineBuilder2"/> instance collects items for.
    /// </summary>
    public TextRunCollection GetLegend()
    {
        return runs;
    }

    private void SetRuns(TextRunCollection a)
    {
        runs = a;
    }

    /// <summary>
    /// Gets the number of layout decision items in this <see cref="LineBuilder2"/> instance.
    /// </summary>
    public int GetRunCount()
    {
        return entries.Count;
    }

#pragma warning disable CS1591

    public TextRunEntry this[int index]
    {
        get
        {
            return entries[index];
        }
    }

#pragma warning restore CS1591

    /// <summary>
    /// Prepares this <see cref="LineBuilder2"/> instance for collecting new layout decision items.
    /// </summary>
    public void Reset(TextRunCollection a, int b)
    {
        SetRuns(a);
        SetStart(b);

        // Reset the collector, if anything is already collected
        if (GetLength() > 0)
        {
            entries.Clear();
            glyphRuns.Clear();
            boundaries.Clear();
            lastRunWidth = 0;
            SetLength(0);
        }
    }

    /// <summary>
    /// Adds a new <see cref="GlyphRun3"/> to this <see cref="LineBuilder2"/> instance.
    /// </summary>
    /// <param name="a">
    /// The location <see cref="Vector2">vector</see> for the new glyph fragment.
    /// </param>
    /// <param name="b">
    /// The <see cref="GlyphRun3">glyph fragment</see> to add.
    /// </param>
    /// <param name="c">
    /// Whether to merge with the last glyph run without checking that the locations are adjacent.
    /// </param>
    public bool AppendGlyphs(Vector2 a, GlyphRun3 b, bool c)
    {
        // Check if the lastly collected glyph run can be merged with the given one
        int count = b.GetCharacters().Count;
        // Only a glyph entry at the end can absorb the new run; an embedded object in last place
        // always forces a new entry.
        int num = entries.Count - 1;
        if (num >= 0)
        {
            TextRunEntry last = entries[num];
            if (last.GetKind() == EmbeddingKind.Glyphs)
            {
                GlyphRun3 run = last.GetGlyphRun();
                bool adjacent = true;
                if (!c)
                {
                    // The expected start is the last position moved by lastRunWidth, to the left
                    // when the direction is not the default. Positions must match within 1e-6.
                    Vector2 vector = PointFactory.Create(last.GetPosition().X + (run.Owner.GetDirection() == default ? lastRunWidth : (0.0 - lastRunWidth)), last.GetPosition().Y);
                    adjacent = MatrixOps.AreNearlyEqual(in a, in vector, 1e-06f);
                }

                // A merged entry keeps its glyph run index and grows in length. The method returns
                // false when it merged and true when it added an entry.
                if (adjacent && run.IsSameRun(in b))
                {
                    entries[num] = new TextRunEntry(last.GetStart(), last.GetLength() + count, EmbeddingKind.Glyphs, last.GetPosition(), last.GetIndex(), this);
                    glyphRuns[last.GetIndex()] = run.Append(in b);

                    lastRunWidth += b.GetWidth();
                    SetLength(GetLength() + count);

                    return false;
                }
            }
        }

        // Create a new glyph run and add it to the collector
        entries.Add(new TextRunEntry(GetStart() + GetLength(), count, EmbeddingKind.Glyphs, a, glyphRuns.Count, this));
        glyphRuns.Add(b);

        // A new entry replaces the width rather than adding to it, since only the last run is
        // measured.
        lastRunWidth = b.GetWidth();
        SetLength(GetLength() + count);

        return true;
    }

    /// <summary>
    /// Adds a new <see cref="Boundary">inline object</see> fragment to this <see cref="LineBuilder2"/> instance.
    /// </summary>
    public void AppendEmbedded(Vector2 a, Boundary b)
    {
        // An embedded object always counts as one character. Its index points into boundaries, not
        // glyphRuns.
        entries.Add(new TextRunEntry(GetStart() + GetLength(), 1, EmbeddingKind.EmbeddedObject, a, boundaries.Count, this));
        boundaries.Add(b);

        int num = GetLength() + 1;
        SetLength(num);
    }

    /// <summary>
    /// Builds a line from the collected items that fit the given metrics, removes them from this instance and returns the new <see cref="AxisCollection"/> result instance.
    /// </summary>
    public AxisCollection BuildLine(in LayoutMetrics2 a, bool b)
    {
        // Entries that fit on the line
        TextRunEntry[] array = (a.Int1 <= 0) ? Array.Empty<TextRunEntry>() : new TextRunEntry[a.Int1];

        // Take the glyph runs and embedded objects that belong to the line
        bool flag = a.Int4 == GetLength();
        // From the code, Int1 counts the entries, Int2 the glyph runs and Int3 the boundaries
        // taken, and Int4 the characters consumed.
        GlyphRun3[] array2;
        Boundary[] array3;
        if (flag)
        {
            lastRunWidth = 0.0;
            array2 = glyphRuns.ToArray();
            array3 = boundaries.ToArray();
        }
        else
        {
            // The split must run before the arrays are copied, so the fitting head goes into the
            // line and the tail stays behind.
            SplitLastRun(a.Int1, a.Int4, b);
            array2 = glyphRuns.ToArray(0, a.Int2);
            array3 = boundaries.ToArray(0, a.Int3);
        }

        // Create a new line instance and add to its values
        AxisCollection line = new AxisCollection(GetStart(), a.Int4 + a.Int6, a.Int5 + a.Int6, a.Int6, a.Double1, a.Double2, a.Double3, a.Double4, a.Double5, a.Double6, new ClipPath(a.Double7, a.Double9, a.Double8, a.Double10), GetLegend(), array, array2, array3);
        Vector2 offset;
        for (int i = 0; i < a.Int1; i++)
        {
            // Each entry is copied with the new line as its owner, so its index resolves against
            // the line's own arrays.
            TextRunEntry val = entries[i];
            array[i] = new TextRunEntry(val.GetStart(), val.GetLength(), val.GetKind(), val.GetPosition(), val.GetIndex(), line);
        }

        if (flag)
        {
            // Bulk-clear stored values, if there is no more
            glyphRuns.Clear();
            boundaries.Clear();
            entries.Clear();
            SetLength(0);
        }
        else
        {
            // Runs, boundaries and entries are removed from the front in matching counts.
            // Remaining indices are then lowered by the same counts.
            glyphRuns.RemoveRange(0, a.Int2);
            boundaries.RemoveRange(0, a.Int3);
            entries.RemoveRange(0, a.Int1);

            // Adjust the structure to its new start
            if (!b)
                offset = PointFactory.Create((0.0 - (a.Double1 + a.Double2)), 0f);
            else
                offset = default(Vector2);

            // Unless b is set, remaining positions shift left by Double1 + Double2 so they are
            // measured from the start of the next line.
            for (int j = 0; j < entries.Count; j++)
            {
                TextRunEntry val2 = entries[j];
                entries[j] = new TextRunEntry(val2.GetStart(), val2.GetLength(), val2.GetKind(), val2.GetPosition() + offset, val2.GetIndex() - ((val2.GetKind() == EmbeddingKind.Glyphs) ? a.Int2 : a.Int3), this);
            }

            // Only the consumed characters are subtracted; the remaining length still covers the
            // tail left by a split.
            SetLength(GetLength() - a.Int4);
        }

        SetStart(GetStart() + line.GetTextLength());
        return line;
    }

    private void SplitLastRun(int a, int b, bool c)
    {
        // Nothing is split when no entry fits, or when the last fitting entry is an embedded
        // object.
        if (a <= 0)
            return;

        TextRunEntry entry = entries[a - 1];
        if (entry.GetKind() != EmbeddingKind.Glyphs)
            return;

        // Check if a glyph run can be split across part fit and part overhang
        int num = GetStart() + b - entry.GetStart();
        if (num >= entry.GetLength())
            return;

        GlyphRun3 run = entry.GetGlyphRun();
        Coordinate lengths = run.GetRunLengths();

        // Characters and glyphs are split separately, because one character need not map to one
        // glyph.
        int num2 = run.GetGlyphOffset(num);
        GlyphRun3 first = run.Slice(0, num, 0, num2);
        GlyphRun3 second = run.Slice(num, lengths.GetX() - num, num2, lengths.GetY() - num2);

        glyphRuns[entry.GetIndex()] = first;
        glyphRuns.Insert(entry.GetIndex() + 1, second);

        // Split the old values into two instances to reflect this change
        TextRunEntry head = new TextRunEntry(entry.GetStart(), num, entry.GetKind(), entry.GetPosition(), entry.GetIndex(), this);
        // Unless c is set, the tail starts where the head ends: the head's width to the right, or
        // to the left when the direction is not the default.
        TextRunEntry tail = new TextRunEntry(entry.GetStart() + num, entry.GetLength() - num, entry.GetKind(), entry.GetPosition() + (c ? default(Vector2) : PointFactory.Create((first.Owner.GetDirection() == default) ? first.GetWidth() : (0.0 - first.GetWidth()), 0f)), entry.GetIndex() + 1, this);

        entries[a - 1] = head;
        entries.Insert(a, tail);

        // Later glyph entries move up one index because a run was inserted. Embedded entries index
        // into boundaries and keep their index.
        for (int i = a + 1; i < entries.Count; i++)
        {
            entry = entries[i];
            if (entry.GetKind() == EmbeddingKind.Glyphs)
            {
                entries[i] = new TextRunEntry(entry.GetStart(), entry.GetLength(), entry.GetKind(), entry.GetPosition(), entry.GetIndex() + 1, this);
            }
        }

        // When the tail is now the final entry and run, later merges must be measured from the
        // tail's width.
        if (a == entries.Count - 1 && tail.GetIndex() == glyphRuns.Count - 1)
        {
            lastRunWidth = second.GetWidth();
        }
    }

    /// <summary>
    /// Always null.
    /// </summary>
    AxisCollection IChartModel.GetAxes()
    {
        return null;
    }

    GlyphRun3 IChartModel.GetSeriesAt(int a)
    {
        return glyphRuns[a];
    }

    Boundary IChartModel.GetBoundaryAt(int a)
    {
        return boundaries[a];
    }
}
