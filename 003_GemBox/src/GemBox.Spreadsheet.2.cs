/*
 * Builds and writes several pieces of spreadsheet plumbing. A group of extension overloads wraps a
 * key target, stream target or curve set in a visitor or factory and hands it to an IStyleContext.
 * A metafile record reads and writes one 16-bit handle, a readonly struct carries cell data, and a
 * part writer emits the drawing state together with its image and link relationships. A static
 * table builds thirty OutputFileName descriptors once. A set of logical worksheet functions is
 * registered into a FunctionTable, and most of them broadcast matrix arguments cell by cell, with
 * #N/A filling any cell they cannot fill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// Each target type (KeyTarget, StreamTarget, FloatCurveSet) has four overloads. Overloads without
/// a bool pass enabled = true. Overloads without RenderOptions call WithOptions, and those with
/// RenderOptions call WithStyle. Every overload returns the same context reference it was given, so
/// calls can be chained.
/// </summary>
internal static class ElementVisitorExtensions {
    /// <summary>
    /// Delegates to whichever Apply overload matches the static return type of
    /// StandardStyles.GetNoteBrush, so the wrapper built here follows that type.
    /// </summary>
    public static IStyleContext Apply(this IStyleContext context) {
        return Apply(context, StandardStyles.GetNoteBrush());
    }

    public static IStyleContext Apply(this IStyleContext context, RenderOptions options) {
        return Apply(context, StandardStyles.GetNoteBrush(), options);
    }

    public static IStyleContext Apply(this IStyleContext context, KeyTarget target) {
        return Apply(context, target, true);
    }

    /// <summary>
    /// A new KeyVisitor is created on every call; nothing is cached between calls on the same
    /// context.
    /// </summary>
    public static IStyleContext Apply(this IStyleContext context, KeyTarget target, bool enabled) {
        KeyVisitor visitor = new KeyVisitor(target, enabled);
        context.WithOptions(visitor);
        return context;
    }

    public static IStyleContext Apply(this IStyleContext context, KeyTarget target, RenderOptions options) {
        return Apply(context, target, true, options);
    }

    /// <summary>
    /// Same as the WithOptions form, but the options travel with the visitor through WithStyle.
    /// </summary>
    public static IStyleContext Apply(this IStyleContext context, KeyTarget target, bool enabled, RenderOptions options) {
        KeyVisitor visitor = new KeyVisitor(target, enabled);
        context.WithStyle(visitor, options);
        return context;
    }

    public static IStyleContext Apply(this IStyleContext context, StreamTarget target) {
        return Apply(context, target, true);
    }

    /// <summary>
    /// A StreamTarget gets a StreamVisitor, which mirrors the KeyTarget path exactly.
    /// </summary>
    public static IStyleContext Apply(this IStyleContext context, StreamTarget target, bool enabled) {
        StreamVisitor visitor = new StreamVisitor(target, enabled);
        context.WithOptions(visitor);
        return context;
    }

    public static IStyleContext Apply(this IStyleContext context, StreamTarget target, RenderOptions options) {
        return Apply(context, target, true, options);
    }

    public static IStyleContext Apply(this IStyleContext context, StreamTarget target, bool enabled, RenderOptions options) {
        StreamVisitor visitor = new StreamVisitor(target, enabled);
        context.WithStyle(visitor, options);
        return context;
    }

    public static IStyleContext Apply(this IStyleContext context, FloatCurveSet curves) {
        return Apply(context, curves, true);
    }

    /// <summary>
    /// A curve set is wrapped in a ProcessorFactory rather than a visitor, but it reaches the
    /// context through the same two calls.
    /// </summary>
    public static IStyleContext Apply(this IStyleContext context, FloatCurveSet curves, bool enabled) {
        ProcessorFactory factory = new ProcessorFactory(curves, enabled);
        context.WithOptions(factory);
        return context;
    }

    public static IStyleContext Apply(this IStyleContext context, FloatCurveSet curves, RenderOptions options) {
        return Apply(context, curves, true, options);
    }

    public static IStyleContext Apply(this IStyleContext context, FloatCurveSet curves, bool enabled, RenderOptions options) {
        ProcessorFactory factory = new ProcessorFactory(curves, enabled);
        context.WithStyle(factory, options);
        return context;
    }
}

/// <summary>
/// The record payload is a single ushort handle; reading and writing must stay symmetric, because
/// the handle is the only field this class adds.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_PAINTREGION, Size = 4u)]
internal sealed class PaintRegionRecord : WmfRecord2 {
    private ushort handle;

    public PaintRegionRecord() { }

    public ushort GetHandle() {
        return handle;
    }

    public void SetHandle(ushort value) {
        handle = value;
    }

    /// <summary>
    /// Reads only the handle (two bytes through BinaryReader.ReadUInt16) and does not call the base
    /// read, so the reader must already be positioned at the payload.
    /// </summary>
    public override void __n0901b397232aadef4b66a7a3(System.IO.BinaryReader reader) {
        SetHandle(reader.ReadUInt16());
    }

    public override void Write(System.IO.BinaryWriter writer) {
        // The base fields are written first so that the handle follows them; this order mirrors
        // how the payload is read back.
        base.Write(writer);
        writer.Write(GetHandle());
    }

    protected override void Describe(System.Text.StringBuilder builder) {
        base.Describe(builder);
        // Appends one line: the label, then the handle as a decimal number.
        builder.AppendLine(StringTable.GetLabel(-535788278) + GetHandle().ToString());
    }
}

/// <summary>
/// An immutable snapshot of one cell's data. Each field is hidden from debugger views, so the
/// values are seen through the getters. A null level means no level value was supplied.
/// </summary>
internal readonly struct CellInfo {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly CellReference2 source;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Nullable<byte> level;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte flags;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int index;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool isValid;

    /// <summary>
    /// Copies the five scalar values into the struct; the characters list is not stored in any
    /// field.
    /// </summary>
    public CellInfo(CellReference2 source, System.Nullable<byte> level, byte flags, int index, bool isValid, ItemList<char> characters) {
        this.source = source;
        this.level = level;
        this.flags = flags;
        this.index = index;
        this.isValid = isValid;
    }

    public CellReference2 GetSource() {
        return source;
    }

    public System.Nullable<byte> GetLevel() {
        return level;
    }

    public byte GetFlags() {
        return flags;
    }

    public int GetIndex() {
        return index;
    }

    public bool GetIsValid() {
        return isValid;
    }
}

/// <summary>
/// Writes the drawing-state part for a workbook. Its overrides supply the base ImagePartWriter with
/// a write condition, the part set, the names and the content writer. Its names and folder come
/// from FunctionDescriptors.FunctionEntry29.
/// </summary>
internal sealed class PartSerializer2 : ImagePartWriter {
    /// <summary>
    /// The private constructor means instances only come from Serialize, which builds a throwaway
    /// writer per call and returns the string from Save.
    /// </summary>
    private PartSerializer2(WorkbookWriter writer) : base(writer) { }

    public static string Serialize(WorkbookWriter writer) {
        return new PartSerializer2(writer).Save();
    }

    /// <summary>
    /// Walks GetPackage().cuui().afez().chxs() on every call with no caching, so each override
    /// reads the current state.
    /// </summary>
    private DrawingState2 GetDrawingState() {
        return GetPackage().cuui().afez().chxs();
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override bool ShouldWrite() {
        // Returns false when the drawing state is empty, so an empty state produces no part.
        return !GetDrawingState().IsEmpty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override UniqueItemSet GetParts() {
        return GetDrawingState().GetScope();
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string GetBaseName() {
        // The base name and the suffix below both come from FunctionEntry29, which keeps this part
        // consistent with that descriptor.
        return FunctionDescriptors.FunctionEntry29.GetFileName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string __n97ad30ceee43cbb42015c30d() {
        return FunctionDescriptors.FunctionEntry29.GetSuffix();
    }

    protected override void __n546749efbe846b8c2225d935(XmlWriter2 writer) {
        WriteDrawing(writer);
    }

    /// <summary>
    /// The order is as follows: bnna opens the content with the title and two attribute calls
    /// follow, then one nested block is written per entry, then image and link relationships are
    /// registered, then bnni writes the state label, and bnnb ends the content.
    /// </summary>
    private void WriteDrawing(XmlWriter2 writer) {
        writer.bnna(FunctionDescriptors.FunctionEntry29.GetFullTitle());
        writer.bnnf<string>(StringTable.GetLabel(-535794864), FunctionDescriptors.FunctionEntry29.GetFolder());
        writer.bnnf<string>(StringTable.GetLabel(-535079371), StringTable.GetLabel(-535465746));

        foreach (DrawingEntry entry in GetDrawingState().GetEntries()) {
            WriteEntry(writer, entry);
        }

        // For each image in ddva, cuuq is given this part's name, the stream and the picture
        // format, and it returns a target; that target is registered under the image's key with
        // the cylo extension and false as the last argument.
        foreach (KeyValuePair<string, ValueTuple<MemoryStream, GemBox.Spreadsheet.ExcelPictureFormat>> image in GetPackage().cuui().ddva) {
            string target = GetPackage().cuuq(PartName(), image.Value.Item1, image.Value.Item2, (GemBox.Spreadsheet.Drawing.Content)null);
            GetRelations().azqa(image.Key, dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylo.GetExtension(), target, false);
        }

        // Links skip the package step: the dictionary value is used directly as the relationship
        // target, with the cylz extension and true as the last argument.
        foreach (KeyValuePair<string, string> link in GetPackage().cuui().affc()) {
            GetRelations().azqa(link.Key, dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylz.GetExtension(), link.Value, true);
        }

        writer.bnni(GetDrawingState().GetLabel());
        writer.bnnb();
    }

    /// <summary>
    /// Writes one bnna/bnnb block per entry. Each of poi, pok and pom is written only when it is
    /// non-null, so a missing value leaves no trace in the output. All three share the same second
    /// label.
    /// </summary>
    private void WriteEntry(XmlWriter2 writer, DrawingEntry entry) {
        writer.bnna(StringTable.GetLabel(-535064825));
        if (entry.poi() != null) {
            writer.bnne<string>(StringTable.GetLabel(-535372963), StringTable.GetLabel(-535082666), entry.poi());
        }
        if (entry.pok() != null) {
            writer.bnne<string>(StringTable.GetLabel(-535064801), StringTable.GetLabel(-535082666), entry.pok());
        }
        if (entry.pom() != null) {
            writer.bnne<string>(StringTable.GetLabel(-535080222), StringTable.GetLabel(-535082666), entry.pom());
        }
        writer.bnnb();
    }
}

/// <summary>
/// A fixed table of thirty OutputFileName descriptors (FunctionEntry01 to FunctionEntry29 plus
/// ElementNames). They are read by writers such as PartSerializer2 for names, suffixes, folders and
/// titles.
/// </summary>
internal sealed class FunctionDescriptors : dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd {
    public static readonly OutputFileName FunctionEntry01;
    public static readonly OutputFileName FunctionEntry02;
    public static readonly OutputFileName FunctionEntry03;
    public static readonly OutputFileName FunctionEntry04;
    public static readonly OutputFileName FunctionEntry05;
    public static readonly OutputFileName FunctionEntry06;
    public static readonly OutputFileName FunctionEntry07;
    public static readonly OutputFileName FunctionEntry08;
    public static readonly OutputFileName FunctionEntry09;
    public static readonly OutputFileName FunctionEntry10;
    public static readonly OutputFileName FunctionEntry11;
    public static readonly OutputFileName FunctionEntry12;
    public static readonly OutputFileName FunctionEntry13;
    public static readonly OutputFileName FunctionEntry14;
    public static readonly OutputFileName FunctionEntry15;
    public static readonly OutputFileName FunctionEntry16;
    public static readonly OutputFileName FunctionEntry17;
    public static readonly OutputFileName FunctionEntry18;
    public static readonly OutputFileName FunctionEntry19;
    public static readonly OutputFileName FunctionEntry20;
    public static readonly OutputFileName FunctionEntry21;
    public static readonly OutputFileName FunctionEntry22;
    public static readonly OutputFileName FunctionEntry23;
    public static readonly OutputFileName FunctionEntry24;
    public static readonly OutputFileName FunctionEntry25;
    public static readonly OutputFileName FunctionEntry26;
    public static readonly OutputFileName FunctionEntry27;
    public static readonly OutputFileName FunctionEntry28;
    public static readonly OutputFileName FunctionEntry29;
    public static readonly OutputFileName ElementNames;

    /// <summary>
    /// Runs once, before the first static field is accessed. Each descriptor comes from
    /// CorePartNames.ahes with seven string arguments (label, empty or null) and one FunctionFlags
    /// value.
    /// </summary>
    static FunctionDescriptors() {
        // Entries 01 to 04 differ only in their first two labels and share every other argument.
        FunctionEntry01 = CorePartNames.ahes(StringTable.GetLabel(-535631816), StringTable.GetLabel(-535064956), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535056128), StringTable.GetLabel(-535626116), string.Empty, StringTable.GetLabel(-535059019), FunctionFlags.Standard);
        FunctionEntry02 = CorePartNames.ahes(StringTable.GetLabel(-535058980), StringTable.GetLabel(-535064843), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535056128), StringTable.GetLabel(-535626116), string.Empty, StringTable.GetLabel(-535059019), FunctionFlags.Standard);
        FunctionEntry03 = CorePartNames.ahes(StringTable.GetLabel(-535059005), StringTable.GetLabel(-535064999), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535056128), StringTable.GetLabel(-535626116), string.Empty, StringTable.GetLabel(-535059019), FunctionFlags.Standard);
        FunctionEntry04 = CorePartNames.ahes(StringTable.GetLabel(-535058962), StringTable.GetLabel(-535064988), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535056128), StringTable.GetLabel(-535626116), string.Empty, StringTable.GetLabel(-535059019), FunctionFlags.Standard);
        FunctionEntry05 = CorePartNames.ahes(StringTable.GetLabel(-535059199), StringTable.GetLabel(-535059151), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535056023), StringTable.GetLabel(-535626133), string.Empty, StringTable.GetLabel(-535059239), FunctionFlags.InternalOnly);
        FunctionEntry06 = CorePartNames.ahes(StringTable.GetLabel(-535059208), StringTable.GetLabel(-535059223), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535056163), StringTable.GetLabel(-535058541), string.Empty, StringTable.GetLabel(-535058556), FunctionFlags.InternalOnly);
        FunctionEntry07 = CorePartNames.ahes(StringTable.GetLabel(-535058524), StringTable.GetLabel(-535058485), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535056382), StringTable.GetLabel(-535058573), string.Empty, StringTable.GetLabel(-535058589), FunctionFlags.Standard);
        FunctionEntry08 = CorePartNames.ahes(StringTable.GetLabel(-535058805), StringTable.GetLabel(-535058758), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535056266), StringTable.GetLabel(-535058912), string.Empty, StringTable.GetLabel(-535058849), FunctionFlags.InternalOnly);
        FunctionEntry09 = CorePartNames.ahes(StringTable.GetLabel(-535055399), StringTable.GetLabel(-535055424), StringTable.GetLabel(-535464312), StringTable.GetLabel(-535055596), StringTable.GetLabel(-535055399), string.Empty, StringTable.GetLabel(-535055548), FunctionFlags.InternalOnly);
        FunctionEntry10 = CorePartNames.ahes(StringTable.GetLabel(-535055726), StringTable.GetLabel(-535055686), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535055665), StringTable.GetLabel(-535055822), string.Empty, StringTable.GetLabel(-535055834), FunctionFlags.InternalOnly);
        FunctionEntry11 = CorePartNames.ahes(StringTable.GetLabel(-535058874), StringTable.GetLabel(-535058827), StringTable.GetLabel(-535055802), StringTable.GetLabel(-535054928), StringTable.GetLabel(-535080015), StringTable.GetLabel(-535078704), StringTable.GetLabel(-535058135), FunctionFlags.InternalOnly);
        FunctionEntry12 = CorePartNames.ahes(StringTable.GetLabel(-535058104), StringTable.GetLabel(-535058063), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535054878), StringTable.GetLabel(-535507298), string.Empty, StringTable.GetLabel(-535058401), FunctionFlags.InternalOnly);
        FunctionEntry13 = CorePartNames.ahes(StringTable.GetLabel(-535058392), StringTable.GetLabel(-535058352), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535055031), StringTable.GetLabel(-535057424), string.Empty, StringTable.GetLabel(-535057430), FunctionFlags.Standard);
        FunctionEntry14 = CorePartNames.ahes(StringTable.GetLabel(-535057642), StringTable.GetLabel(-535057661), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535055183), StringTable.GetLabel(-535057739), string.Empty, StringTable.GetLabel(-535057754), FunctionFlags.Standard);
        // Entry15 and Entry11 are the only descriptors that pass a label as the sixth argument;
        // the rest pass string.Empty or null there.
        FunctionEntry15 = CorePartNames.ahes(StringTable.GetLabel(-535057717), null, StringTable.GetLabel(-535057679), null, null, StringTable.GetLabel(-535606028), null, FunctionFlags.None);
        FunctionEntry16 = CorePartNames.ahes(StringTable.GetLabel(-535057906), StringTable.GetLabel(-535057857), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535055134), StringTable.GetLabel(-535056935), string.Empty, StringTable.GetLabel(-535056956), FunctionFlags.Standard);
        FunctionEntry17 = CorePartNames.ahes(StringTable.GetLabel(-535057127), StringTable.GetLabel(-535057148), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535055273), StringTable.GetLabel(-535057198), string.Empty, StringTable.GetLabel(-535057155), FunctionFlags.Standard);
        FunctionEntry18 = CorePartNames.ahes(StringTable.GetLabel(-535057397), StringTable.GetLabel(-535057357), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535054410), StringTable.GetLabel(-535056437), string.Empty, StringTable.GetLabel(-535056397), FunctionFlags.Standard);
        FunctionEntry19 = CorePartNames.ahes(StringTable.GetLabel(-535056626), StringTable.GetLabel(-535056582), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535054574), StringTable.GetLabel(-535819772), string.Empty, StringTable.GetLabel(-535056726), FunctionFlags.InternalOnly);
        // Entries 20 to 22 pass null for most arguments and FunctionFlags.None, as Entry15 does;
        // Entry23 also passes nulls but uses InternalOnly.
        FunctionEntry20 = CorePartNames.ahes(StringTable.GetLabel(-535056683), null, null, StringTable.GetLabel(-535054526), null, null, null, FunctionFlags.None);
        FunctionEntry21 = CorePartNames.ahes(StringTable.GetLabel(-535054675), StringTable.GetLabel(-535054638), null, StringTable.GetLabel(-535054845), null, null, null, FunctionFlags.None);
        FunctionEntry22 = CorePartNames.ahes(StringTable.GetLabel(-535465702), StringTable.GetLabel(-535465718), null, StringTable.GetLabel(-535465656), null, null, null, FunctionFlags.None);
        FunctionEntry23 = CorePartNames.ahes(StringTable.GetLabel(-535056852), StringTable.GetLabel(-535056814), null, StringTable.GetLabel(-535054740), null, null, StringTable.GetLabel(-535055886), FunctionFlags.InternalOnly);
        FunctionEntry24 = CorePartNames.ahes(StringTable.GetLabel(-535053866), StringTable.GetLabel(-535053881), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535054062), null, string.Empty, StringTable.GetLabel(-535054006), FunctionFlags.Standard);
        FunctionEntry25 = CorePartNames.ahes(StringTable.GetLabel(-535544650), StringTable.GetLabel(-535053965), StringTable.GetLabel(-535071151), StringTable.GetLabel(-535054169), StringTable.GetLabel(-535580391), string.Empty, StringTable.GetLabel(-535054321), FunctionFlags.Standard);
        FunctionEntry26 = CorePartNames.ahes(StringTable.GetLabel(-535054282), StringTable.GetLabel(-535054241), StringTable.GetLabel(-535070334), StringTable.GetLabel(-535054233), StringTable.GetLabel(-535053364), string.Empty, StringTable.GetLabel(-535053313), FunctionFlags.Standard);
        FunctionEntry27 = CorePartNames.ahes(StringTable.GetLabel(-535053557), StringTable.GetLabel(-535053509), StringTable.GetLabel(-535070334), StringTable.GetLabel(-535053494), StringTable.GetLabel(-535053690), string.Empty, StringTable.GetLabel(-535053645), FunctionFlags.Standard);
        FunctionEntry28 = CorePartNames.ahes(StringTable.GetLabel(-535053610), StringTable.GetLabel(-535053575), StringTable.GetLabel(-535053815), StringTable.GetLabel(-535053757), StringTable.GetLabel(-535052880), string.Empty, StringTable.GetLabel(-535052892), FunctionFlags.Standard);
        FunctionEntry29 = CorePartNames.ahes(StringTable.GetLabel(-535052808), StringTable.GetLabel(-535052832), StringTable.GetLabel(-535053001), StringTable.GetLabel(-535052955), StringTable.GetLabel(-535053111), string.Empty, StringTable.GetLabel(-535053060), FunctionFlags.Standard);
        ElementNames = CorePartNames.ahes(StringTable.GetLabel(-535053289), StringTable.GetLabel(-535053262), StringTable.GetLabel(-535385118), StringTable.GetLabel(-535052387), StringTable.GetLabel(-535052292), string.Empty, StringTable.GetLabel(-535052309), FunctionFlags.Standard);
    }

    public FunctionDescriptors() { }
}

internal static class SpreadsheetFunctions {
    /// <summary>
    /// Registers ten functions by label. Each registration gives the argument count bounds (minimum
    /// and maximum where two numbers appear), the implementing delegate, an IndexRangeSet and an
    /// optional extra label. Not and IfError use the overload that takes a single count, and True
    /// and False add a true flag.
    /// </summary>
    public static void RegisterFunctions(FunctionTable functions) {
        functions.Register(StringTable.GetLabel(-535531601), 1, 255, And, IndexRangeSet.cioq, null);
        functions.Register(StringTable.GetLabel(-535531559), 1, 255, Or, IndexRangeSet.cioq, null);
        functions.Register(StringTable.GetLabel(-535531566), 1, Not, IndexRangeSet.cior, null);
        functions.Register(StringTable.GetLabel(-535629500), 2, 3, If, IndexRangeSet.cioq, null);
        functions.Register(StringTable.GetLabel(-535531572), 2, 256, Switch, IndexRangeSet.cioq, null);
        functions.Register(StringTable.GetLabel(-535675958), 0, 0, True, true, IndexRangeSet.cioq, null);
        functions.Register(StringTable.GetLabel(-535726731), 0, 0, False, true, IndexRangeSet.cioq, null);
        functions.Register(StringTable.GetLabel(-535702756), 2, IfError, IndexRangeSet.FromArray(new int[] { 0 }), null);
        functions.Register(StringTable.GetLabel(-535531578), 2, 2, IfNotAvailable, IndexRangeSet.FromArray(new int[] { 1 }), StringTable.GetLabel(-535703828));
        functions.Register(StringTable.GetLabel(-535531535), 3, 256, Choose, IndexRangeSet.FromArray(new int[] { 0 }), StringTable.GetLabel(-535703828));
    }

    /// <summary>
    /// Flattens every argument through __ned20d409db3906685f02d979, skips null and string values,
    /// and converts the rest with tiz. The result is true only if every converted value is true.
    /// For example, (TRUE, "x", 0) gives [true, false], which yields false. If every value is
    /// skipped, the list is empty and All returns true.
    /// </summary>
    public static object And(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        List<bool> results = new List<bool>();
        foreach (Argument argument in arguments) {
            foreach (object value in argument.__ned20d409db3906685f02d979(converter)) {
                if (value != null && !(value is string)) {
                    results.Add(ValueConverter.tiz(value, converter));
                }
            }
        }
        return results.All(result => result);
    }

    /// <summary>
    /// Skips only string values, so null values still go through tiz. Any returns false when
    /// nothing was collected. For example, (0, "x", 1) gives [false, true], which yields true.
    /// </summary>
    public static object Or(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        List<bool> results = new List<bool>();
        foreach (Argument argument in arguments) {
            foreach (object value in argument.__ned20d409db3906685f02d979(converter)) {
                if (!(value is string)) {
                    results.Add(ValueConverter.tiz(value, converter));
                }
            }
        }
        return results.Any(result => result);
    }

    public static object Not(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        // Only the first argument is read, and its boolean from __nbfee511565045dcc5dd6ae7e is
        // negated.
        return !arguments[0].__nbfee511565045dcc5dd6ae7e(converter);
    }

    /// <summary>
    /// The condition and both branches are evaluated eagerly. A branch that throws is captured in a
    /// LazyValue that rethrows on evaluation, so its error only surfaces in cells that select that
    /// branch.
    /// </summary>
    public static object If(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        IMatrixView conditions = arguments[0].__ned20d409db3906685f02d979(converter).__ncf776ab4551624007689b328();

        IMatrixView trueValues = null;
        Argument trueError = null;
        try {
            trueValues = arguments[1].__ned20d409db3906685f02d979(converter).__ncf776ab4551624007689b328();
        } catch (Exception exception) {
            trueError = new LazyValue(() => throw exception);
        }

        IMatrixView falseValues = null;
        Argument falseError = null;
        try {
            if (arguments.Count >= 3) {
                falseValues = arguments[2].__ned20d409db3906685f02d979(converter).__ncf776ab4551624007689b328();
            } else {
                falseValues = new ArrayResult((object)false);
            }
        } catch (Exception exception) {
            falseError = new LazyValue(() => throw exception);
        }

        // A 1x1 condition selects a whole branch. ReplaceEmpty turns a single null cell into 0, so
        // an empty cell reference yields 0 rather than null.
        if (conditions.RowCount() == 1 && conditions.ColumnCount() == 1) {
            if (ValueConverter.tiz(conditions[0, 0], converter)) {
                if (trueError == null) {
                    return ReplaceEmpty(trueValues, 0);
                }
                return new ArrayResult((object)trueError);
            }
            if (falseError == null) {
                return ReplaceEmpty(falseValues, 0);
            }
            return new ArrayResult((object)falseError);
        }

        // The result size is the largest row and column count among the condition and both
        // branches, and an errored branch counts as 1x1. For example, a 3x1 condition, a 1x4 true
        // branch and a scalar false branch give a 3x4 result.
        int rows = Math.Max(conditions.RowCount(), Math.Max(trueValues != null ? trueValues.RowCount() : 1, falseValues != null ? falseValues.RowCount() : 1));
        int columns = Math.Max(conditions.ColumnCount(), Math.Max(trueValues != null ? trueValues.ColumnCount() : 1, falseValues != null ? falseValues.ColumnCount() : 1));
        object[,] results = new object[rows, columns];
        for (int row = 0; row < rows; row++) {
            for (int column = 0; column < columns; column++) {
                // Prefilling with NotAvailableError matters because the empty catch below leaves
                // any cell whose lookup or conversion throws at this value.
                results[row, column] = CalculationErrorValue.NotAvailableError;
            }
        }

        IMatrixView trueMatrix = null;
        IMatrixView falseMatrix = null;
        for (int row = 0; row < rows; row++) {
            for (int column = 0; column < columns; column++) {
                object condition = ArrayAccessor.ddfv(conditions, row, column);
                try {
                    object value;
                    if (ValueConverter.tiz(condition, converter)) {
                        if (trueError != null) {
                            value = trueError;
                        } else {
                            // ReplaceEmpty runs at most once per branch, and only when some cell
                            // actually selects that branch.
                            if (trueMatrix == null) {
                                trueMatrix = ReplaceEmpty(trueValues, 0);
                            }
                            value = ArrayAccessor.ddfv(trueMatrix, row, column);
                        }
                    } else {
                        if (falseError != null) {
                            value = falseError;
                        } else {
                            if (falseMatrix == null) {
                                falseMatrix = ReplaceEmpty(falseValues, 0);
                            }
                            value = ArrayAccessor.ddfv(falseMatrix, row, column);
                        }
                    }
                    results[row, column] = value;
                } catch {
                }
            }
        }
        return new ArrayResult(results);
    }

    /// <summary>
    /// Only a 1x1 matrix whose single cell is null is replaced, by a new 1x1 matrix holding value.
    /// Any other matrix, including a larger one containing nulls, is returned unchanged.
    /// </summary>
    private static IMatrixView ReplaceEmpty<T>(this IMatrixView matrix, T value) {
        if (matrix.ColumnCount() == 1 && matrix.RowCount() == 1 && matrix[0, 0] == null) {
            return new ArrayResult((object)value);
        }
        return matrix;
    }

    public static object Switch(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        // Arguments are condition/value pairs, so an odd count throws a Value calculation error
        // before anything is evaluated.
        if (arguments.Count % 2 != 0) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535531538));
        }

        int pairCount = arguments.Count / 2;
        IMatrixView[,] pairs = new IMatrixView[pairCount, 2];
        bool allScalar = true;
        // Pairs are evaluated in order. While every condition seen so far is 1x1, the first true
        // condition returns its value matrix at once and later pairs are never evaluated. After
        // the first non-1x1 condition, all remaining pairs are evaluated and the element-wise path
        // runs.
        for (int index = 0; index < pairCount; index++) {
            IMatrixView condition = pairs[index, 0] = arguments[index * 2].__ned20d409db3906685f02d979(converter).__ncf776ab4551624007689b328();
            IMatrixView value = pairs[index, 1] = arguments[index * 2 + 1].__ned20d409db3906685f02d979(converter).__ncf776ab4551624007689b328();
            if (allScalar) {
                if (condition.RowCount() != 1 || condition.ColumnCount() != 1) {
                    allScalar = false;
                } else if (ValueConverter.tiz(condition[0, 0], converter)) {
                    return value;
                }
            }
        }

        // The result size is the maximum over every condition and value matrix. When every
        // condition is a false scalar, this is 1x1 and the result is a single NotAvailableError.
        int rows = 0;
        int columns = 0;
        foreach (IMatrixView matrix in pairs) {
            if (matrix.RowCount() > rows) {
                rows = matrix.RowCount();
            }
            if (matrix.ColumnCount() > columns) {
                columns = matrix.ColumnCount();
            }
        }

        object[,] results = new object[rows, columns];
        for (int row = 0; row < rows; row++) {
            for (int column = 0; column < columns; column++) {
                results[row, column] = CalculationErrorValue.NotAvailableError;
            }
        }

        for (int row = 0; row < rows; row++) {
            for (int column = 0; column < columns; column++) {
                // For each cell, the first pair whose condition converts to true supplies the
                // value. If reading or converting throws, the cell gets NotAvailableError and its
                // search stops there, so later pairs are not tried for that cell.
                for (int index = 0; index < pairCount; index++) {
                    try {
                        if (ValueConverter.tiz(ArrayAccessor.ddfv(pairs[index, 0], row, column), converter)) {
                            results[row, column] = ArrayAccessor.ddfv(pairs[index, 1], row, column);
                            break;
                        }
                    } catch {
                        results[row, column] = CalculationErrorValue.NotAvailableError;
                        break;
                    }
                }
            }
        }
        return new ArrayResult(results);
    }

    public static object True(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        // True and False ignore their arguments.
        return true;
    }

    public static object False(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        return false;
    }

    /// <summary>
    /// The CellValueSource is unwrapped inside the try, so an error raised during unwrapping is
    /// also caught. Any exception makes the result the second argument's Evaluate.
    /// </summary>
    public static object IfError(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        try {
            object value = arguments[0].__nf4c650371d6256aef3fa94ea(converter);
            CellValueSource source = value as CellValueSource;
            if (source != null) {
                return source.__n2337e1e9a496dac2b2fbedf7();
            }
            return value;
        } catch {
            return arguments[1].Evaluate(converter);
        }
    }

    public static object IfNotAvailable(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        try {
            return arguments[0].__nf4c650371d6256aef3fa94ea(converter);
        } catch (GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException exception) {
            if (exception.Error == GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.NotAvailable) {
                return arguments[1].__nf4c650371d6256aef3fa94ea(converter);
            }
            throw;
        }
    }

    /// <summary>
    /// Compares the first argument with the candidates at odd indexes and returns the argument that
    /// follows the first match. A match needs the candidate's TypeCode to equal the typeCode from
    /// GetTypeComparer, and Compare to return 0. For example, (2, 1, "a", 2, "b") skips candidate 1
    /// and returns "b" at candidate 2.
    /// </summary>
    public static object Choose(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        object value = arguments[0].__nf4c650371d6256aef3fa94ea(converter);
        TypeCode typeCode;
        IComparer comparer = dje_z8CGBTARCDKUYSGYAR8VSCCLD8ME6CWMMRXN4SBZ2AH2FFF7GHBTED_ejd.GetTypeComparer(value, out typeCode);
        // The bound index + 1 < Count stops before an unpaired last argument. With six arguments,
        // only indexes 1 and 3 are tested, and index 5 is left as the default.
        for (int index = 1; index + 1 < arguments.Count; index += 2) {
            object candidate = arguments[index].__nf4c650371d6256aef3fa94ea(converter);
            if (Convert.GetTypeCode(candidate) == typeCode && comparer.Compare(value, candidate) == 0) {
                return arguments[index + 1].__nf4c650371d6256aef3fa94ea(converter);
            }
        }
        // An even argument count means one trailing argument is left unpaired, and it is returned
        // when nothing matched. An odd count with no match throws a NotAvailable error.
        if (arguments.Count % 2 == 0) {
            return arguments[arguments.Count - 1].__nf4c650371d6256aef3fa94ea(converter);
        }
        throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535531726));
    }
}
