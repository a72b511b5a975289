/*
 * Wraps a CodecBase2 source and, when enabled, post-processes each CodingParameters block the
 * source returns according to a region mask. Load reads settings from Arguments and parses a
 * directive string into Segment3 entries with ParseDirectives. It then picks a RegionFiller or a
 * DilationFilter as the traversal that marks the mask. Each TryReplaceAt call first lets the
 * source produce the block, then asks the traversal to fill maskBuffer. Depending on threshold and
 * trackCounts, it then rescales the block's metadata or rewrites its samples. The shift table,
 * built once by InitializeShifts, supplies the shift for each row and column, and SetValueAt and
 * ClearValues reset the traversal's visited state.
 */
using System;
using System.Collections.Generic;

internal sealed class LayerSampler : ForwardingFilter, IIndexedList, IFormatContainer, IDrawingMetrics
{
    /// <summary>
    /// Four rows of option names. Only the first column is passed to ValidateKeys. Load reads the
    /// first entries of rows 0 to 3 as the directive string, the count-tracking switch, the
    /// threshold and the negated rectangle switch.
    /// </summary>
    private static readonly string[][] headerTable =
    {
      new string[] { ResourceStrings.ResolveString(1898356441), ResourceStrings.ResolveString(1898358512), ResourceStrings.ResolveString(1898358687), null },
      new string[] { ResourceStrings.ResolveString(1898358223), ResourceStrings.ResolveString(1898394442), ResourceStrings.ResolveString(1898358268), ResourceStrings.ResolveString(1898382185) },
      new string[] { ResourceStrings.ResolveString(1898339030), ResourceStrings.ResolveString(1898339009), ResourceStrings.ResolveString(1898339063), ResourceStrings.ResolveString(1898391996) },
      new string[] { ResourceStrings.ResolveString(1898338357), ResourceStrings.ResolveString(1898394442), ResourceStrings.ResolveString(1898338340), ResourceStrings.ResolveString(1898382185) }
    };

    /// <summary>
    /// Filled by InitializeShifts as shifts[row][column]; TryReplaceAt reads it at CurrentRow and
    /// the block index.
    /// </summary>
    private int[][] shifts;
    private bool isTiled, trackCounts;
    /// <summary>
    /// Blocks whose Transform length is at most this value take the short path, which scales
    /// metadata only. Load passes -1 when no directive is given, but isTiled is then false and this
    /// value is never read.
    /// </summary>
    private int threshold;
    private TraversalBase traversal;
    /// <summary>
    /// Reused across calls, and reallocated only when a block needs more entries than the buffer
    /// holds.
    /// </summary>
    private IntArray maskBuffer;
    private CodecBase2 source;

    public LayerSampler(CodecBase2 A_1, TraversalBase A_2, bool A_3, int A_4, bool A_5, ImageFilterSet A_6)
      : base(A_1)
    {
        source = A_1;
        isTiled = A_3;
        threshold = A_4;

        // The traversal, mask buffer, shifts and trackCounts are set only in this branch;
        // otherwise they stay null or false.
        if (A_3)
        {
            traversal = A_2;
            maskBuffer = new IntArray();
            InitializeShifts(A_6);
            trackCounts = A_5;
        }
    }

    public int GetCapacity()
    {
        return source.FirstIndex();
    }

    public int GetWidth2()
    {
        return source.LastIndex();
    }

    public TraversalBase GetTileBuffer()
    {
        return traversal;
    }

    public bool IsTrackingCounts()
    {
        return trackCounts;
    }

    public static string[][] GetHeaderTable() { return headerTable; }

    public bool Contains(int A_1, int A_2)
    {
        return source.CanMerge(A_1, A_2);
    }

    public Slice GetItemAt(int A_1, int A_2)
    {
        return source.GetField(A_1, A_2);
    }

    /// <summary>
    /// Without the directive key, returns a disabled sampler that passes blocks through unchanged.
    /// The flag o is true unless the fourth option is set. RegionFiller is chosen only when o is
    /// true and every segment is rectangular; otherwise DilationFilter is used.
    /// </summary>
    public static LayerSampler Load(CodecBase2 A_1, Arguments A_2, ImageFilterSet A_3)
    {
        var l = new List<Segment3>(10);
        TraversalBase p = null;

        A_2.ValidateKeys('R', Arguments.FirstElements(headerTable));

        String c = A_2.FindValue(ResourceStrings.ResolveString(1898356441));
        if (c == null)
        {
            return new LayerSampler(A_1, null, false, -1, false, A_3);
        }

        int t = A_2.GetInt(ResourceStrings.ResolveString(1898339030));
        bool n = A_2.GetBool(ResourceStrings.ResolveString(1898358223));
        bool o = !A_2.GetBool(ResourceStrings.ResolveString(1898338357));

        // GetMarginTop serves as the index count, so each directive expands to one segment for
        // every selected index from 0 to count - 1.
        ParseDirectives(c, A_1.GetMarginTop(), l);

        var segments = new Segment3[l.Count];
        l.CopyTo(segments);

        if (o)
        {
            for (int k = segments.Length - 1; k >= 0; k--)
            {
                if (!segments[k].IsRectangular)
                {
                    o = false;
                    break;
                }
            }
        }

        if (o)
        {
            p = new RegionFiller(segments, A_1.GetMarginTop());
        }
        else
        {
            p = new DilationFilter(segments, A_1.GetMarginTop(), A_1);
        }

        return new LayerSampler(A_1, p, true, t, n, A_3);
    }

    /// <summary>
    /// Reads tokens one directive at a time and appends segments to A_4, which is also the return
    /// value. A 'c' token sets a selection from RotatableGrid.ParseRanges that applies to every
    /// later directive until the next 'c'. An 'R' directive takes four integers, 'C' takes three,
    /// and 'A' takes one name that is loaded through PgmImageReader. Example: with no 'c' and A_2 =
    /// 3, "R 0 0 8 8" adds three segments for indices 0, 1 and 2, each with 0, 0, 8, 8.
    /// </summary>
    internal static List<Segment3> ParseDirectives(String A_1, int A_2, List<Segment3> A_4)
    {
        var scanner = new Parsing.TokenReader(A_1);

        Segment3 entry;
        int i;

        bool[] q = null;

        string token;
        while (scanner.HasMoreTokens())
        {
            token = scanner.NextToken();

            char c = token[0];
            switch (c)
            {
                case 'c':
                    q = RotatableGrid.ParseRanges(token, A_2);
                    break;
                case 'R':
                    {
                        int a, b, c1, d;
                        // Both kinds of failure become ArgumentException. A FormatException
                        // message includes the last token read, and an ArgumentOutOfRangeException
                        // while reading gets its own message.
                        try
                        {
                            token = scanner.NextToken();
                            a = int.Parse(token);

                            token = scanner.NextToken();
                            b = int.Parse(token);

                            token = scanner.NextToken();
                            c1 = int.Parse(token);

                            token = scanner.NextToken();
                            d = int.Parse(token);
                        }
                        catch (FormatException)
                        {
                            throw new ArgumentException(ResourceStrings.ResolveString(1898338532) + token);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            throw new ArgumentException(ResourceStrings.ResolveString(1898338616));
                        }

                        if (q != null)
                        {
                            for (i = 0; i < A_2; i++)
                            {
                                if (q[i])
                                {
                                    entry = new Segment3(i, a, b, c1, d);
                                    A_4.Add(entry);
                                }
                            }
                        }
                        else
                        {
                            for (i = 0; i < A_2; i++)
                            {
                                entry = new Segment3(i, a, b, c1, d);
                                A_4.Add(entry);
                            }
                        }

                        break;
                    }

                case 'C':
                    {
                        int a, b, c1;
                        try
                        {
                            token = scanner.NextToken();
                            a = int.Parse(token);

                            token = scanner.NextToken();
                            b = int.Parse(token);

                            token = scanner.NextToken();
                            c1 = int.Parse(token);
                        }
                        catch (FormatException)
                        {
                            throw new ArgumentException(ResourceStrings.ResolveString(1898338625) + token);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            throw new ArgumentException(ResourceStrings.ResolveString(1898338709));
                        }

                        if (q != null)
                        {
                            for (i = 0; i < A_2; i++)
                            {
                                if (q[i])
                                {
                                    entry = new Segment3(i, a, b, c1);
                                    A_4.Add(entry);
                                }
                            }
                        }
                        else
                        {
                            for (i = 0; i < A_2; i++)
                            {
                                entry = new Segment3(i, a, b, c1);
                                A_4.Add(entry);
                            }
                        }
                        break;
                    }

                case 'A':
                    {
                        PgmImageReader p = null;
                        try
                        {
                            token = scanner.NextToken();
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            throw new ArgumentException(ResourceStrings.ResolveString(1898338780));
                        }

                        // One reader is created per 'A' directive and shared by every segment that
                        // directive produces. An IOException while opening it becomes
                        // InvalidOperationException.
                        try
                        {
                            p = new PgmImageReader(token);
                        }
                        catch (System.IO.IOException)
                        {
                            throw new InvalidOperationException(ResourceStrings.ResolveString(1898338795));
                        }

                        if (q != null)
                        {
                            for (i = 0; i < A_2; i++)
                            {
                                if (q[i])
                                {
                                    entry = new Segment3(i, p);
                                    A_4.Add(entry);
                                }
                            }
                        }
                        else
                        {
                            for (i = 0; i < A_2; i++)
                            {
                                entry = new Segment3(i, p);
                                A_4.Add(entry);
                            }
                        }
                        break;
                    }

                default:
                    // Any other leading character stops parsing; the message includes how many
                    // segments had been added so far.
                    throw new InvalidOperationException(ResourceStrings.ResolveString(1898339847) + A_4.Count.ToString());
            }
        }

        return A_4;
    }

    public CodingParameters SetItemAt(int A_1, CodingParameters A_2)
    {
        return TryReplaceAt(A_1, A_2);
    }

    /// <summary>
    /// The source always produces the block first. A disabled sampler or a null result returns that
    /// block unchanged.
    /// </summary>
    public CodingParameters TryReplaceAt(int A_1, CodingParameters A_2)
    {
        IntArray s1 = maskBuffer;
        int[] bufd, bufm;
        int j, i, i3, i4, a1, k1, index;

        int f = int.MaxValue;

        int suppMask = 0, empty = 0, count = 0;

        A_2 = source.InsertItem(A_1, A_2);

        if (!isTiled || A_2 == null)
        {
            return A_2;
        }

        bufd = (int[])A_2.GetValue();

        Slice range = A_2.Transform;
        int tileWidth = A_2.TileWidth;
        int tileHeight = A_2.TileHeight;
        int j1 = A_2.Levels;
        int i2 = A_2.Layers;
        // Blocks at or below the threshold are never rewritten sample by sample; they only get
        // scaled metadata further down.
        bool j2 = range.Length <= threshold;

        bufm = s1.GetData();

        // Reuses the mask buffer when it holds at least Levels * Layers entries and zeroes just
        // that prefix. Otherwise it allocates exactly that size and stores the new array; for
        // example, a 32x32 block needs 1024 entries.
        if (bufm == null || j1 * i2 > bufm.Length)
        {
            bufm = new int[j1 * i2];
            s1.SetData(bufm);
        }
        else
        {
            index = j1 * i2 - 1;
            for (; index >= 0; index--)
            {
                bufm[index] = 0;
            }
        }

        // The mask's offset and size must describe this block before ProcessNode fills it.
        s1.OffsetX = tileWidth;
        s1.OffsetY = tileHeight;
        s1.Width = j1;
        s1.Height = i2;

        Slice b1 = source.GetField(CurrentRow, A_1);

        suppMask = shifts[CurrentRow][A_1];

        // If the traversal reports nothing for a block above the threshold, Flags is cleared and
        // the samples are left untouched. Blocks at or below the threshold continue either way.
        if (!traversal.ProcessNode(s1, b1, suppMask, A_1) && !j2)
        {
            A_2.Flags = 0;
            return A_2;
        }

        // Flags records the precision before any shift is added to it.
        A_2.Flags = A_2.Precision;

        if (j2)
        {
            // Scales by 4 to the power of the shift; for example, a suppMask of 2 gives 1 << 4 =
            // 16. Guard becomes the full block size.
            A_2.Scale *= 1 << (suppMask << 1);
            A_2.Guard = j1 * i2;
            return A_2;
        }

        // Count mode only tallies nonzero mask entries and never writes samples. The block is
        // rescaled only when at least one entry is set.
        if (trackCounts)
        {
            empty = A_2.ComponentCount - j1;
            a1 = i2 * j1 - 1;
            i4 = A_2.Progression + A_2.ComponentCount * (i2 - 1) + j1 - 1;

            j = 0;
            for (i = i2; i > 0; i--)
            {
                for (i3 = j1 - 1; i3 >= 0; i3--)
                {
                    if (bufm[a1] != 0)
                    {
                        ++j;
                    }

                    --i4;
                    --a1;
                }

                i4 -= empty;
            }

            if (j != 0)
            {
                A_2.Scale *= 1 << (suppMask << 1);
                A_2.Guard = j1 * i2;
            }

            return A_2;
        }

        // f keeps the top Precision bits of the 31-bit magnitude; for example, Precision 3 gives 7
        // << 28 = 0x70000000.
        f = ((1 << A_2.Precision) - 1) << (31 - A_2.Precision);

        empty = A_2.ComponentCount - j1;

        a1 = i2 * j1 - 1;

        // i4 starts at the block's last sample in a buffer whose stride is ComponentCount. After
        // each row, subtracting empty moves it to the previous row's last sample. Example: with
        // stride 64, Levels 32, Layers 32 and Progression 0, i4 starts at 2015, reaches 1983 after
        // one row, and 1983 - 32 = 1951 = 64 * 30 + 31.
        i4 = A_2.Progression + A_2.ComponentCount * (i2 - 1) + j1 - 1;

        for (i = i2; i > 0; i--)
        {
            i3 = j1;
            while (i3 > 0)
            {
                k1 = bufd[i4];

                // Each int is treated as a sign bit plus a magnitude. Masked samples keep the sign
                // and the top Precision magnitude bits, and are counted. Other samples keep the
                // sign and have the magnitude shifted right by suppMask.
                if (bufm[a1] != 0)
                {
                    bufd[i4] = (int.MinValue & k1) | (k1 & f);
                    ++count;
                }
                else
                {
                    bufd[i4] = (int.MinValue & k1) | ((k1 & int.MaxValue) >> suppMask);
                }

                --i3;
                --i4;
                --a1;
            }

            i4 -= empty;
        }

        // Precision grows by the shift only after f has used the old value. Guard then holds the
        // number of masked samples.
        A_2.Precision += suppMask;
        A_2.Guard = count;

        return A_2;
    }

    public bool IsTiled()
    {
        return isTiled;
    }

    /// <summary>
    /// After the base call, the traversal's visited state is reset so the next block starts fresh;
    /// ClearValues does the same.
    /// </summary>
    public override void SetValueAt(int A_1, int A_2)
    {
        base.SetValueAt(A_1, A_2);

        if (isTiled)
        {
            traversal.ResetVisited();
        }
    }

    public override void ClearValues()
    {
        base.ClearValues();

        if (isTiled)
        {
            traversal.ResetVisited();
        }
    }

    /// <summary>
    /// Builds shifts with GetDefault() rows and GetMarginTop() columns, and copies each value into
    /// the filter set's samples. The source is set to (0, 0) before the loop, and GetShift is read
    /// per column in reverse order. ClearValues is called between rows but not after the last, and
    /// (0, 0) is set again at the end.
    /// </summary>
    private void InitializeShifts(ImageFilterSet A_1)
    {
        int i, j, k;

        PackedSample samples = A_1.Samples;

        int shift, columns;

        int rows = source.GetDefault();
        columns = source.GetMarginTop();

        shifts = new int[rows][];
        for (k = 0; k < rows; k++)
        {
            shifts[k] = new int[columns];
        }

        source.SetValueAt(0, 0);

        for (i = 0; i < rows; i++)
        {
            for (j = columns - 1; j >= 0; j--)
            {
                shift = source.GetShift(j);
                shifts[i][j] = shift;
                samples.SetEntry(i, j, shift);
            }

            if (i < rows - 1)
            {
                source.ClearValues();
            }
        }

        source.SetValueAt(0, 0);
    }
}
