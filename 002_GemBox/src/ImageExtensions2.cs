/*
 * Collects several independent internal helpers: image extensions that run a graphics-builder
 * action either in place or on a copy, a shaper that decomposes glyphs and applies a fixed
 * sequence of features under ShapingOptions.PreGPos, a binary record, cached colour defaults, a
 * parser that spreads option values over a grid, a keyed collection driven by a delegate, a field
 * label attribute and a DeviceN colour space over a PDF array. Each image entry point follows the
 * same path: it checks its arguments, validates the image, and passes an ImageOperation to
 * ConfigurationHelper.ExecuteHandler. The copy variants then read the result back from that
 * operation. In the shaper, ProcessGlyphs runs the decomposition, and ApplyPreGposRules calls
 * ApplyFeature once per feature tag in a fixed order, with callbacks that clear flags or set entry
 * titles. The remaining types share no state with one another.
 */
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Functions;
using GemBox.Pdf.Objects;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal static partial class ImageExtensions2
{
    /// <summary>
    /// Convenience overload that looks up the image's own cache through
    /// ConfigurationHelper.GetImageCache and forwards to the overload that takes an explicit cache.
    /// </summary>
    public static void ApplyInPlace(this ImageCore image, Action<IGraphicsBuilder> operation)
    {
        ImageExtensions2.ApplyInPlace(image, ConfigurationHelper.GetImageCache(image), operation);
    }

    public static void ApplyInPlace(this ImageCore image, ImageCache cache, Action<IGraphicsBuilder> operation)
    {
        // The arguments are checked in the order cache, image, operation, so when several are
        // null, the error names the cache first.
        Guard2.RequireNotNull(cache, ResourceStrings.ResolveString(1898441915));
        Guard2.RequireNotNull(image, ResourceStrings.ResolveString(1898445531));
        Guard2.RequireNotNull(operation, ResourceStrings.ResolveString(1898407124));
        // The image is validated before any handler runs, so an invalid image fails here and no
        // operation is ever queued for it.
        image.EnsureValid();
        // Passing true tells the operation to work on the image itself, so the caller gets no
        // result object back.
        ConfigurationHelper.ExecuteHandler(image, new ImageOperation(cache, operation, true));
    }

    /// <summary>
    /// Frame overload: the frame is cast to ImageCore only to find its cache, then the call is
    /// forwarded to the generic overload that takes an explicit cache.
    /// </summary>
    public static void ApplyInPlace<TPixel>(this ImageFrame<TPixel> frame, Action<IGraphicsBuilder> operation)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        ImageExtensions2.ApplyInPlace<TPixel>(frame, ConfigurationHelper.GetImageCache((ImageCore)frame), operation);
    }

    /// <summary>
    /// Forwards the operator list together with the frame's cache; the params array may be empty.
    /// </summary>
    public static void ApplyOperations<TPixel>(this ImageFrame<TPixel> frame, params ContentOperator[] operations)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        ImageExtensions2.ApplyOperations<TPixel>(frame, ConfigurationHelper.GetImageCache((ImageCore)frame), operations);
    }

    /// <summary>
    /// Same cache lookup as the in-place overload, but this path returns the image produced by the
    /// operation.
    /// </summary>
    public static ImageCore ApplyCopy(this ImageCore image, Action<IGraphicsBuilder> operation)
    {
        return ImageExtensions2.ApplyCopy(image, ConfigurationHelper.GetImageCache(image), operation);
    }

    public static ImageCore ApplyCopy(this ImageCore image, ImageCache cache, Action<IGraphicsBuilder> operation)
    {
        Guard2.RequireNotNull(cache, ResourceStrings.ResolveString(1898441915));
        Guard2.RequireNotNull(image, ResourceStrings.ResolveString(1898445531));
        Guard2.RequireNotNull(operation, ResourceStrings.ResolveString(1898407124));
        image.EnsureValid();
        // Passing false selects copy mode; the operation object is kept in a local because the
        // result is read from it after the handler has run.
        ImageOperation imageOperation = new ImageOperation(cache, operation, false);
        ConfigurationHelper.ExecuteHandler(image, imageOperation);
        // Returns whatever the operation stored through SetResult while it ran; the value stays
        // null if nothing was stored.
        return imageOperation.GetResult();
    }

    /// <summary>
    /// Each operator produces a new builder through CloneWith, and the loop chains them in array
    /// order, so for [a, b] the result is builder.CloneWith(a).CloneWith(b). An empty array returns
    /// the original builder, and a null array throws when the foreach starts.
    /// </summary>
    public static IGraphicsBuilder ApplyAll(this IGraphicsBuilder builder, ContentOperator[] operations)
    {
        foreach (ContentOperator contentOperator in operations)
            builder = builder.CloneWith(contentOperator);
        return builder;
    }

    /// <summary>
    /// Handler object that carries the cache, the user action and the mode flag into
    /// ConfigurationHelper.ExecuteHandler, and holds the output image for ApplyCopy.
    /// </summary>
    private sealed class ImageOperation : Handler
    {
        private readonly ImageCache cache;

        private readonly Action<IGraphicsBuilder> operation;

        private readonly bool inPlace;

        /// <summary>
        /// Output slot written by SetResult and read back by GetResult once the handler has
        /// finished.
        /// </summary>
        private ImageCore result;

        public ImageOperation(ImageCache cache, Action<IGraphicsBuilder> operation, bool inPlace)
        {
            this.cache = cache;
            this.operation = operation;
            this.inPlace = inPlace;
        }

        public ImageCore GetResult()
        {
            return result;
        }

        private void SetResult(ImageCore image)
        {
            result = image;
        }
    }
}

internal sealed partial class PreGposFeatureProcessor : ShaperBase
{
    public PreGposFeatureProcessor(Script2 script, LayoutRequest2 request)
        : base(script, ShapingOptions.PreGPos, request)
    {
    }

    /// <summary>
    /// Feature list built once per type from the MasterTables tag, script and language tables, and
    /// shared by every instance.
    /// </summary>
    private static readonly FeatureList Features = new FeatureList(MasterTables.GetFeatureTags(), MasterTables.GetFeatureScripts(), MasterTables.GetFeatureLanguages());

    /// <summary>
    /// Eighteen feature tags, each resolved once from a resource string into a four-character code;
    /// ApplyPreGposRules fixes the order in which they run, and that order differs from the
    /// declaration order.
    /// </summary>
    private static readonly FourCharCode Feature01 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421284));

    private static readonly FourCharCode Feature02 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421343));

    private static readonly FourCharCode Feature03 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421330));

    private static readonly FourCharCode Feature04 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421317));

    private static readonly FourCharCode Feature05 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421368));

    private static readonly FourCharCode Feature06 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421363));

    private static readonly FourCharCode Feature07 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421350));

    private static readonly FourCharCode Feature08 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421401));

    private static readonly FourCharCode Feature09 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421388));

    private static readonly FourCharCode Feature10 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421383));

    private static readonly FourCharCode Feature11 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421434));

    private static readonly FourCharCode Feature12 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421408));

    private static readonly FourCharCode Feature13 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421467));

    private static readonly FourCharCode Feature14 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421454));

    private static readonly FourCharCode Feature15 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421441));

    private static readonly FourCharCode Feature16 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421487));

    private static readonly FourCharCode Feature17 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421474));

    private static readonly FourCharCode Feature18 = FourCharCode.FromString(ResourceStrings.ResolveString(1898421525));

    /// <summary>
    /// Applies the base class's initial and base features first and then the eighteen resolved
    /// tags, one ApplyFeature call each, over the same range. The sixth and seventh arguments are
    /// optional callbacks that take (content, start, length).
    /// </summary>
    protected override void ApplyPreGposRules(ContentBase content, int start, int length)
    {
        // The initial feature is the only one given PrepareGlyphs.
        ApplyFeature(content, start, length, ShaperBase.InitialFeature, true, PrepareGlyphs, null);
        ApplyFeature(content, start, length, ShaperBase.BaseFeature, true, null, null);
        ApplyFeature(content, start, length, Feature02, true, null, null);
        ApplyFeature(content, start, length, Feature03, true, null, null);
        // Feature01 runs third among the resolved tags. Its callbacks clear the glyph flags and
        // then title the mark glyphs that reference Feature01.
        ApplyFeature(content, start, length, Feature01, true, ClearGlyphFlags, TagMarkGlyphs);
        // Feature04 also clears flags first, but its second callback titles every mark glyph that
        // has an entry, whether or not it references the feature.
        ApplyFeature(content, start, length, Feature04, true, ClearGlyphFlags, TagNonSpacingMarks);
        ApplyFeature(content, start, length, Feature05, true, null, null);
        ApplyFeature(content, start, length, Feature06, true, null, null);
        ApplyFeature(content, start, length, Feature07, true, null, null);
        ApplyFeature(content, start, length, Feature08, true, null, null);
        ApplyFeature(content, start, length, Feature09, true, null, null);
        ApplyFeature(content, start, length, Feature10, true, null, null);
        // Feature11 is the only tag paired with FinalizeGlyphs.
        ApplyFeature(content, start, length, Feature11, true, null, FinalizeGlyphs);
        ApplyFeature(content, start, length, Feature12, true, null, null);
        ApplyFeature(content, start, length, Feature13, true, null, null);
        ApplyFeature(content, start, length, Feature14, true, null, null);
        ApplyFeature(content, start, length, Feature15, true, null, null);
        ApplyFeature(content, start, length, Feature16, true, null, null);
        ApplyFeature(content, start, length, Feature17, true, null, null);
        ApplyFeature(content, start, length, Feature18, true, null, null);
    }

    /// <summary>
    /// Glyph processing for this shaper consists only of the decomposition pass over the requested
    /// range.
    /// </summary>
    protected override void ProcessGlyphs(ContentBase content, int start, int length)
    {
        PreGposFeatureProcessor.DecomposeGlyphs(content, start, length);
    }

    /// <summary>
    /// Walks from the end toward start so that replacing one glyph with several never shifts the
    /// indexes still to be visited.
    /// </summary>
    private static void DecomposeGlyphs(ContentBase content, int start, int length)
    {
        // Content that is not a GlyphRun3 is left untouched, and the same test guards every
        // callback in this class.
        GlyphRun3 run = content as GlyphRun3;
        if (run == null)
            return;
        // One 16-slot stack buffer is reused for every glyph; Slice requires a decomposition to
        // have at most 16 code points.
        Span<ushort> buffer = stackalloc ushort[16];
        // The walk starts at the last index in the range. For start 2 and length 4, it visits
        // indexes 5, 4, 3 and 2.
        int i = start + length - 1;
        while (i >= start)
        {
            GlyphInfo2 glyph = run[i];
            ShapingContext context = glyph.GetFont().GetFace().GetShapingContext();
            int[] codePoints;
            // A glyph is decomposed only when its code point has a non-null entry in the
            // decomposition table; all other glyphs keep their index.
            if (MasterTables.GetDecompositions().TryGetValue(glyph.GetCodePoint().GetValue(), out codePoints) && codePoints != null)
            {
                Span<ushort> glyphs = buffer.Slice(0, codePoints.Length);
                int j = 0;
                while (j < codePoints.Length)
                {
                    ushort glyphIndex;
                    context.GetGlyphIndex(new CodePoint(codePoints[j]), out glyphIndex);
                    glyphs[j] = glyphIndex;
                    j++;
                }

                // For example, a glyph at i = 5 that decomposes into two code points becomes
                // glyphs at 5 and 6. The later loop then sets code points on run[5] and run[6],
                // and the walk continues at 4, so it never sees the inserted glyphs.
                run.ReplaceGlyphs(i, glyphs);
                // Each new glyph takes its own source code point from the decomposition, which
                // keeps later features able to look up the characters.
                int k = 0;
                while (k < codePoints.Length)
                {
                    run[i + k].SetCodePoint(new CodePoint(codePoints[k]));
                    k++;
                }
            }

            i--;
        }
    }

    /// <summary>
    /// Sets the flag to false on every glyph in [start, start + length). This runs as the first
    /// callback for Feature01 and Feature04, so later tagging starts from cleared flags.
    /// </summary>
    private static void ClearGlyphFlags(ContentBase content, int start, int length)
    {
        GlyphRun3 run = content as GlyphRun3;
        if (run == null)
            return;
        int index = start;
        int end = start + length;
        while (index < end)
        {
            run[index].SetFlag(false);
            index++;
        }
    }

    /// <summary>
    /// Titles a glyph's entry only when three conditions hold together: the glyph is a mark, one of
    /// its references is Feature01, and it has an entry. Other glyphs keep whatever title they had.
    /// </summary>
    private static void TagMarkGlyphs(ContentBase content, int start, int length)
    {
        GlyphRun3 run = content as GlyphRun3;
        if (run == null)
            return;
        int index = start;
        int end = start + length;
        while (index < end)
        {
            GlyphInfo2 glyph = run[index];
            if (glyph.IsMark())
            {
                if (glyph.GetReferences().Any(reference => reference.GetReference() == Feature01) && glyph.Entry != null)
                    glyph.Entry.SetTitle(ResourceStrings.ResolveString(1898421578));
            }

            index++;
        }
    }

    /// <summary>
    /// Broader than TagMarkGlyphs: any mark glyph that has an entry gets this title, whatever its
    /// references.
    /// </summary>
    private static void TagNonSpacingMarks(ContentBase content, int start, int length)
    {
        GlyphRun3 run = content as GlyphRun3;
        if (run == null)
            return;
        int index = start;
        int end = start + length;
        while (index < end)
        {
            GlyphInfo2 glyph = run[index];
            if (glyph.IsMark() && glyph.Entry != null)
                glyph.Entry.SetTitle(ResourceStrings.ResolveString(1898421570));
            index++;
        }
    }

    /// <summary>
    /// Returns the first index after start whose entry index differs from that of content[start],
    /// or end if none differs. For entry indexes [3, 3, null] with start 0 and end 3, index 1
    /// matches and index 2 breaks, so it returns 2. If start &gt;= end, start comes back unchanged.
    /// </summary>
    private static int FindEntryRunEnd(ContentBase content, int start, int end)
    {
        if (start >= end)
            return start;
        // A missing entry is recorded as a null index, so a run of glyphs without entries counts
        // as one run.
        int? index = content[start].Entry?.GetIndex();
        while (++start < end)
        {
            TextEntry entry = content[start].Entry;
            bool changed;
            if (entry == null)
            {
                // A glyph without an entry ends the run only if the run began with an entry.
                changed = index.HasValue;
            }
            else
            {
                int entryIndex = entry.GetIndex();
                int? current = index;
                int currentValue = current.GetValueOrDefault();
                // The HasValue check is needed because GetValueOrDefault turns a null run index
                // into 0, and an entry with index 0 must not be taken as part of a run with no
                // entry.
                changed = entryIndex != currentValue || !current.HasValue;
            }

            if (changed)
                break;
        }

        return start;
    }

    /// <summary>
    /// True only when the entry title equals one of three resource strings and the glyph is not
    /// hidden. A glyph without an entry gets a null title through the null-conditional call instead
    /// of throwing.
    /// </summary>
    private static bool IsGroupingGlyph(GlyphInfo2 glyph)
    {
        string title = glyph.Entry?.GetTitle();
        bool matches = title == ResourceStrings.ResolveString(1898421680) || title == ResourceStrings.ResolveString(1898421672) || title == ResourceStrings.ResolveString(1898421666);
        return matches && !glyph.IsHidden();
    }

    /// <summary>
    /// Compares the entry's title with two resource strings; a null entry gives a null title rather
    /// than an exception.
    /// </summary>
    private static bool IsSpecialEntry(TextEntry entry)
    {
        string text = entry?.GetTitle();
        return text == ResourceStrings.ResolveString(1898421723) || text == ResourceStrings.ResolveString(1898421715);
    }
}

/// <summary>
/// Record whose integer fields and fixed triples are read from the data buffer at fixed positions
/// relative to offset when it is constructed.
/// </summary>
internal sealed class PackedRecord : TaggedRecord
{
    public int ThirdValue;

    public FixedVector3 FirstFixed;

    public FixedVector3 SecondFixed;

    public int FirstValue;

    public int AdjacentValue;

    /// <summary>
    /// The base constructor receives the tag, the buffer, offset and offset + 8; the fields are
    /// then filled by the reads below.
    /// </summary>
    protected internal PackedRecord(int tag, byte[] data, int offset, int length)
        : base(tag, data, offset, offset + 8)
    {
        FirstValue = BinaryRecordBase.ReadInt32(data, offset);
        AdjacentValue = BinaryRecordBase.ReadInt32(data, offset + 4);
        FirstFixed = BinaryRecordBase.ReadIntTriple(data, offset + 4);
        SecondFixed = BinaryRecordBase.ReadIntTriple(data, offset + 12);
        ThirdValue = BinaryRecordBase.ReadInt32(data, offset + 12);
    }
}

internal static partial class SharedColorDefaults
{
    private static readonly ColorProfileInfo PrimaryProfile;

    private static readonly ColorProfileInfo SecondaryProfile;

    /// <summary>
    /// The static constructor runs once, before the first access to any member, and copies each
    /// descriptor, profile and matrix into a field. From then on every getter returns that same
    /// captured instance.
    /// </summary>
    static SharedColorDefaults()
    {
        PrimaryColorSpace = ColorSpaceDescriptor.Primary;
        PrimaryProfile = ColorProfileInfo.Primary;
        PrimaryMatrixA = ColorMatrix.A;
        PrimaryMatrixB = ColorMatrix.B;
        PrimaryMatrixC = ColorMatrix.C;
        SecondaryColorSpace = ColorSpaceDescriptor.Secondary;
        TertiaryColorSpace = ColorSpaceDescriptor.Tertiary;
        SecondaryProfile = ColorProfileInfo.Secondary;
        QuaternaryColorSpace = ColorSpaceDescriptor.Quaternary;
        QuinaryColorSpace = ColorSpaceDescriptor.Quinary;
    }

    /// <summary>
    /// The getters below only return the values captured in the static constructor; none of them
    /// allocates or recomputes anything.
    /// </summary>
    public static ColorSpaceDescriptor GetPrimaryColorSpace()
    {
        return SharedColorDefaults.PrimaryColorSpace;
    }

    public static ColorProfileInfo GetPrimaryProfile()
    {
        return SharedColorDefaults.PrimaryProfile;
    }

    public static ColorMatrix GetPrimaryMatrixA()
    {
        return SharedColorDefaults.PrimaryMatrixA;
    }

    public static ColorMatrix GetPrimaryMatrixB()
    {
        return SharedColorDefaults.PrimaryMatrixB;
    }

    public static ColorMatrix GetPrimaryMatrixC()
    {
        return SharedColorDefaults.PrimaryMatrixC;
    }

    public static ColorSpaceDescriptor GetSecondaryColorSpace()
    {
        return SharedColorDefaults.SecondaryColorSpace;
    }

    public static ColorSpaceDescriptor GetTertiaryColorSpace()
    {
        return SharedColorDefaults.TertiaryColorSpace;
    }

    public static ColorProfileInfo GetSecondaryProfile()
    {
        return SharedColorDefaults.SecondaryProfile;
    }

    public static ColorSpaceDescriptor GetQuaternaryColorSpace()
    {
        return SharedColorDefaults.QuaternaryColorSpace;
    }

    public static ColorSpaceDescriptor GetQuinaryColorSpace()
    {
        return SharedColorDefaults.QuinaryColorSpace;
    }
}

/// <summary>
/// Grid whose tag and row, column and cell values come from one named argument, checked against a
/// list of allowed words.
/// </summary>
internal sealed class FeatureSettingsParser : RotatableGrid
{
    public FeatureSettingsParser(int rows, int columns, byte kind)
        : base(rows, columns, kind)
    {
    }

    /// <summary>
    /// If the argument is absent, the default value becomes the tag. Otherwise the text is read as
    /// tokens: row selectors, column selectors and values. Every value, including any default used,
    /// must match an allowed word ignoring case, or an ArgumentException is thrown that carries the
    /// name and the offending text.
    /// </summary>
    public FeatureSettingsParser(int rows, int columns, byte kind, string name, string[] allowedValues, Arguments arguments)
        : base(rows, columns, kind)
    {
        string text = arguments.GetValue(name);
        bool valid = false;
        // With no explicit value, only the default from arguments.GetDefaults() is validated and
        // stored as the tag; no grid cell is touched.
        if (text == null)
        {
            text = arguments.GetDefaults().GetValue(name);
            // The loop scans the whole list and only records whether any entry matches once both
            // sides are upper-cased, so duplicate allowed words make no difference.
            for (int i = allowedValues.Length - 1; i >= 0; i--)
            {
                if (text.ToUpper().Equals(allowedValues[i].ToUpper()))
                    valid = true;
            }

            if (!valid)
                throw new ArgumentException($"{ResourceStrings.ResolveString(1898368792)}{name}{ResourceStrings.ResolveString(1898368820)}{text}");
            SetTag(text);
            return;
        }

        // The state records which selectors are pending: 0 none, 1 columns only, 2 rows only, 3
        // both. The next value token consumes them.
        byte state = 0;
        bool[] rowMask = null;
        bool[] columnMask = null;
        Parsing.TokenReader reader = new Parsing.TokenReader(text);
        while (reader.HasMoreTokens())
        {
            string token = reader.NextToken();
            // A token starting with 'c' replaces the column mask; rows already selected move the
            // state to 3, otherwise it becomes 1.
            if (token[0] == 'c')
            {
                columnMask = RotatableGrid.ParseRanges(token, ColumnCount);
                if (state == 2)
                    state = 3;
                else
                    state = 1;
            }
            else if (token[0] == 't')
            {
                // A token starting with 't' builds the row mask against RowCount. A pending column
                // mask moves the state to 3, otherwise it becomes 2.
                rowMask = RotatableGrid.ParseRanges(token, RowCount);
                if (state == 1)
                    state = 3;
                else
                    state = 2;
            }
            else
            {
                // Any other token is a value. For example, "t… c… V" leads through states 2 and 3,
                // so V is written only to cells whose row and column are both selected.
                valid = false;
                for (int i = allowedValues.Length - 1; i >= 0; i--)
                {
                    if (token.ToUpper().Equals(allowedValues[i].ToUpper()))
                        valid = true;
                }

                if (!valid)
                    throw new ArgumentException($"{ResourceStrings.ResolveString(1898368792)}{name}{ResourceStrings.ResolveString(1898368820)}{token}");
                // A value with no pending selector becomes the grid's tag; a later bare value
                // replaces an earlier one.
                if (state == 0)
                {
                    SetTag(token);
                }
                else if (state == 2)
                {
                    for (int row = rowMask.Length - 1; row >= 0; row--)
                    {
                        if (rowMask[row])
                            SetRowValue(row, token);
                    }
                }
                else if (state == 1)
                {
                    for (int column = columnMask.Length - 1; column >= 0; column--)
                    {
                        if (columnMask[column])
                            SetColumnValue(column, token);
                    }
                }
                else
                {
                    for (int row = rowMask.Length - 1; row >= 0; row--)
                    {
                        for (int column = columnMask.Length - 1; column >= 0; column--)
                        {
                            if (rowMask[row] && columnMask[column])
                                SetCellValue(row, column, token);
                        }
                    }
                }

                // Selectors apply to one value only, so both masks and the state are reset after
                // each value.
                state = 0;
                rowMask = null;
                columnMask = null;
            }
        }

        // No bare value was given, so the code decides whether the grid can supply a tag from its
        // own cells.
        if (GetTag() == null)
        {
            // Counts the cells still holding 0. The switch below reads 1, 2 and 3 as cells filled
            // from column, row and cell values.
            int unset = 0;
            for (int row = rows - 1; row >= 0; row--)
            {
                for (int column = columns - 1; column >= 0; column--)
                {
                    if (Cells[row][column] == 0)
                        unset++;
                }
            }

            // If even one cell is still 0, the validated default becomes the tag and the filled
            // cells are left as they are.
            if (unset != 0)
            {
                text = arguments.GetDefaults().GetValue(name);
                valid = false;
                for (int i = allowedValues.Length - 1; i >= 0; i--)
                {
                    if (text.ToUpper().Equals(allowedValues[i].ToUpper()))
                        valid = true;
                }

                if (!valid)
                    throw new ArgumentException($"{ResourceStrings.ResolveString(1898368792)}{name}{ResourceStrings.ResolveString(1898368820)}{text}");
                SetTag(text);
                return;
            }

            // Every cell is filled, so the value at (0, 0) is promoted to the tag. The switch then
            // clears its source: the kind-2 cells of row 0 with RowValues[0], the kind-1 cells of
            // column 0 with ColumnValues[0], or, for kind 3, only cell (0, 0) and one ExtraValues
            // entry.
            SetTag(ResolveValue(0, 0));
            switch (Cells[0][0])
            {
                case 2:
                    for (int column = columns - 1; column >= 0; column--)
                    {
                        if (Cells[0][column] == 2)
                            Cells[0][column] = 0;
                    }

                    RowValues[0] = null;
                    break;
                case 1:
                    for (int row = rows - 1; row >= 0; row--)
                    {
                        if (Cells[row][0] == 1)
                            Cells[row][0] = 0;
                    }

                    ColumnValues[0] = null;
                    break;
                case 3:
                    Cells[0][0] = 0;
                    ExtraValues[ResourceStrings.ResolveString(1898367059)] = null;
                    break;
            }
        }
    }
}

/// <summary>
/// KeyedCollection whose keys come from a delegate supplied at construction, with lookups that
/// return a flag instead of throwing.
/// </summary>
internal sealed class KeyedItemCollection<T0, T1> : System.Collections.ObjectModel.KeyedCollection<T0, T1>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Func<T1, T0> keySelector;

    public KeyedItemCollection(Func<T1, T0> keySelector)
        : this(keySelector, null)
    {
    }

    /// <summary>
    /// A null comparer selects the default equality comparer. A threshold of 0 makes the base class
    /// create its lookup dictionary as soon as the first item is added.
    /// </summary>
    public KeyedItemCollection(Func<T1, T0> keySelector, IEqualityComparer<T0> comparer)
        : base(comparer, 0)
    {
        this.keySelector = keySelector;
    }

    protected override T0 GetKeyForItem(T1 item)
    {
        return keySelector.Invoke(item);
    }

    public T1 GetItemAt(int index)
    {
        return base.Items[index];
    }

    /// <summary>
    /// The base Dictionary is null until an item has been added, so an empty collection reports
    /// false with item set to default instead of failing.
    /// </summary>
    public bool TryGetByKey(T0 key, out T1 item)
    {
        if (base.Dictionary != null)
            return base.Dictionary.TryGetValue(key, out item);
        item = default(T1);
        return false;
    }

    /// <summary>
    /// Unlike the indexer, a missing key yields default(T1) rather than a KeyNotFoundException.
    /// </summary>
    public T1 GetByKey(T0 key)
    {
        T1 item;
        TryGetByKey(key, out item);
        return item;
    }

    /// <summary>
    /// Re-indexes an item already in the collection under newKey through the base ChangeItemKey;
    /// the base class rejects items that are not in the collection.
    /// </summary>
    public void ChangeKey(T1 item, T0 newKey)
    {
        base.ChangeItemKey(item, newKey);
    }
}

/// <summary>
/// Attribute allowed only on fields; it stores one label string, returned unchanged by GetLabel.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal sealed class FieldLabelAttribute2 : Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string label;

    public FieldLabelAttribute2(string label)
    {
        this.label = label;
    }

    public string GetLabel()
    {
        return label;
    }
}

/// <summary>
/// DeviceN colour space backed by a PDF array laid out as in the PDF format: colorant names at
/// index 1, alternate space at index 2 and tint transform at index 3. Each item is resolved again
/// on every access rather than cached.
/// </summary>
internal sealed class DeviceNColorSpace : PdfColorSpace
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfArray array;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ColorValue4 defaultColor;

    internal DeviceNColorSpace(PdfArray array)
    {
        this.array = array;
        // Stores this wrapper on the array's State so the array object refers back to its colour
        // space.
        this.array.State = this;
    }

    /// <summary>
    /// Element descriptors used when resolving items: each lists the allowed object types and marks
    /// the item as required.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ArrayElementInfo NamesInfo = new ArrayElementInfo(PdfObjectType2.Array, 168, PdfRequirement.Required, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ArrayElementInfo AlternateSpaceInfo = new ArrayElementInfo(PdfObjectType2.Name | PdfObjectType2.Array, 168, PdfRequirement.Required, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ArrayElementInfo TintTransformInfo = new ArrayElementInfo(PdfObjectType2.Dictionary | PdfObjectType2.Stream, 168, PdfRequirement.Required, null);

    public override PdfColorSpaceFamily Family => PdfColorSpaceFamily.DeviceN;

    /// <summary>
    /// The count is the length of the names array, resolved afresh on each read.
    /// </summary>
    public override int ColorantCount => GetNames().Count;

    /// <summary>
    /// Takes the larger of the colorant count and the alternate space's component count. For
    /// example, two colorants with a four-component alternate give 4.
    /// </summary>
    internal override int GetComponentCount()
    {
        return Math.Max(ColorantCount, GetAlternateSpace().GetComponentCount());
    }

    /// <summary>
    /// Built lazily as ColorantCount components, each set to 1.0, and cached. A later change to the
    /// names array does not resize the cached value.
    /// </summary>
    internal override ColorValue4 GetDefaultColor()
    {
        return defaultColor ?? (defaultColor = new ColorSpaceDefaults(ColorantCount, 1.0));
    }

    internal override PdfBasicObject GetSourceObject()
    {
        return array;
    }

    internal override PdfBasicCollection Source => array;

    private PdfArray GetNames()
    {
        return (PdfArray)array.ResolveItem(1, NamesInfo);
    }

    internal PdfColorSpace GetAlternateSpace()
    {
        return ColorSpaceRegistry.GetColorSpace(array.ResolveItem(2, AlternateSpaceInfo));
    }

    internal PdfFunction GetTintTransform()
    {
        return PdfFunction.CreateFunction(array.ResolveItem(3, TintTransformInfo));
    }

    /// <summary>
    /// Maps the colour through the compiled tint transform into the alternate space, then asks that
    /// space for RGB. A failed evaluation, or any exception along the way such as a missing array
    /// item, yields NaN for all three channels and false.
    /// </summary>
    internal override bool TryGetRgb(ColorValue4 color, out double red, out double green, out double blue)
    {
        try
        {
            FunctionEvaluator evaluator = GetTintTransform().GetOrCreateCompiled();
            // The input vector comes from a shared cache, is sized to the incoming colour and is
            // filled by copying, so the caller's colour object is never passed to the evaluator
            // directly.
            DoubleVector input = DoubleVector.GetFirstCached(color.GetCount());
            input.CopyFrom(color);
            PdfColorSpace alternateSpace = GetAlternateSpace();
            // The output is sized to the alternate space's colorant count, which is the number of
            // values the tint transform must produce.
            DoubleVector output = DoubleVector.GetSecondCached(alternateSpace.ColorantCount);
            Exception error;
            if (evaluator.FailsToEvaluate(input.GetValues(), output.GetValues(), out error))
            {
                red = double.NaN;
                green = double.NaN;
                blue = double.NaN;
                return false;
            }

            return alternateSpace.TryGetRgb(output, out red, out green, out blue);
        }
        catch
        {
            // Any exception is reported the same way as a failed evaluation, so callers only need
            // to check the return value.
            red = double.NaN;
            green = double.NaN;
            blue = double.NaN;
            return false;
        }
    }

    /// <summary>
    /// Prefixes the resource string to the text of the name at the given index; an index outside
    /// the names array fails in the array lookup.
    /// </summary>
    internal override string GetColorantName(int index)
    {
        return ResourceStrings.ResolveString(1898164708) + GetNames()[index].ToString();
    }

    /// <summary>
    /// Writes the raw component values with no pattern; the stroking override below does the same
    /// for strokes.
    /// </summary>
    private protected override void WriteNonStrokingColor(ContentWriter writer, ColorValue4 color)
    {
        writer.SetNonStrokingColor((IList<double>)color, (PdfPattern)null);
    }

    private protected override void WriteStrokingColor(ContentWriter writer, ColorValue4 color)
    {
        writer.SetStrokingColor((IList<double>)color, (PdfPattern)null);
    }
}
