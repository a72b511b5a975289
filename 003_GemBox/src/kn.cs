/*
 * Gathers helpers for reading binary records and assembling spreadsheet style data. The
 * BinaryReader extensions create records that fill themselves from the stream, or skip forward.
 * OffsetRangePair reads optional start and end entries at offsets from a base. StyleSheetBuilder2
 * turns a cell style collection into palettes that hand out indexes, plus cell format and cell
 * style lists that refer to those palettes by index and to each other by position.
 * RichValueResolver maps an index through a secondary entry list to a primary item and dispatches
 * on its type text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;

internal static class BinaryReaderExtensions {
    /// <summary>
    /// Builds a new T through Activator.CreateInstance, so T needs a parameterless constructor,
    /// then lets the record read itself from the reader's current position.
    /// </summary>
    public static T ReadRecord<T>(this BinaryReader reader) where T : IBinaryRecord {
        var record = Activator.CreateInstance<T>();
        record.__n0901b397232aadef4b66a7a3(reader);
        return record;
    }

    public static void SkipBytes(this BinaryReader reader, int count) {
        // Zero and negative counts are ignored; a positive count seeks relative to the current
        // position, which needs a seekable stream, since Seek throws NotSupportedException
        // otherwise.
        if (count > 0) {
            reader.BaseStream.Seek((long)count, SeekOrigin.Current);
        }
    }
}

internal sealed class ItemListHolder {
    /// <summary>
    /// Starts as an empty list; SetItems stores the caller's list reference, so changes made
    /// through either side are shared.
    /// </summary>
    private IList<axi> items = new List<axi>();
    
    public IList<axi> GetItems() {
        return items;
    }

    public void SetItems(IList<axi> value) {
        items = value;
    }
}

internal readonly struct TypedValueRef<T0> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly T0 value;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly BitmapFilter reference;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly BitmapFilter referenceCopy;

    public TypedValueRef(T0 value, BitmapFilter reference) {
        this.value = value;
        this.reference = reference;
        // Set from the reference's own method at construction, and left null when no reference is
        // given.
        referenceCopy = reference?.__n232b2cece927d79a58f0f454();
    }

    /// <summary>
    /// Renders the value and, only when a reference exists, appends a label from the string table
    /// followed by the reference's text.
    /// </summary>
    public override string ToString() {
        string str;
        var obj = value;
        
        str = obj.ToString();
        
        if (reference != null) {
            str = str + StringTable.GetLabel(-535359955) + reference.ToString();
        }
        
        return str;
    }
}

internal sealed class OffsetRangePair {
    private readonly isj start;
    private readonly isj end;

    /// <summary>
    /// A zero low or high offset marks that end as absent and leaves it null; otherwise the entry
    /// is read at baseOffset plus the offset, e.g. baseOffset 100 with low 20 reads the start at
    /// 120.
    /// </summary>
    public OffsetRangePair(ByteReader reader, long baseOffset, UnitRange range) {
        start = range.GetLow() != 0 ? isj.bwsv(reader, baseOffset + range.GetLow()) : null;
        end = range.GetHigh() != 0 ? isj.bwsv(reader, baseOffset + range.GetHigh()) : null;
    }

    public isj GetStart() {
        return start;
    }

    public isj GetEnd() {
        return end;
    }
}

internal sealed class StyleSheetBuilder2 {
    private ColorPalette<IntOrStringValue> fonts;
    private ColorPalette<CellAlignment> borders;
    private ColorPalette<CharacterFormat> alignments;
    private ColorPalette<CellBorders2> numberFormats;
    private ColorPalette<ProtectionFormat> fills;
    private ColorPalette<NullableBoolPair> protections;
    private IList<SheetViewSettings> cellFormats;
    private IList<CellStyleRecord2> cellStyles;
    private ColorPalette<StyleOverrides> styleIndexes;
    private object source;
    private int[] builtinIds;
    /// <summary>
    /// Key palettes decide identity: a format or style record is built only when its key lookup has
    /// made the palette longer than the matching built list.
    /// </summary>
    private readonly ColorPalette<StyleOverrides> cellFormatKeys = new ColorPalette<StyleOverrides>();
    private readonly ColorPalette<GemBox.Spreadsheet.Style> cellStyleKeys = new ColorPalette<GemBox.Spreadsheet.Style>();

    /// <summary>
    /// Seeds palettes with defaults before anything else is registered, so they hold the first
    /// slots: an empty CellAlignment, a CellBorders2 whose five sides are set to a default
    /// CellBorder2, a None fill followed by a Gray12 fill, and an empty NullableBoolPair, each
    /// passed through a method of a.cond() first.
    /// </summary>
    public StyleSheetBuilder2(GemBox.Spreadsheet.CellStyleCollection a) {
        SetFonts(new ColorPalette<IntOrStringValue>());
        SetBorders(new ColorPalette<CellAlignment> {
            a.cond().cbcu(new CellAlignment())
        });
        SetAlignments(new ColorPalette<CharacterFormat>());
        var bordersVar = new ColorPalette<CellBorders2>();
        var emptyBorders = new CellBorders2();
        emptyBorders.SetLeft(new CellBorder2?(default(CellBorder2)));
        emptyBorders.SetRight(new CellBorder2?(default(CellBorder2)));
        emptyBorders.SetTop(new CellBorder2?(default(CellBorder2)));
        emptyBorders.SetBottom(new CellBorder2?(default(CellBorder2)));
        emptyBorders.SetDiagonal(new CellBorder2?(default(CellBorder2)));
        bordersVar.Add(a.cond().cbcw(emptyBorders));
        SetNumberFormats(bordersVar);
        var fillsVar = new ColorPalette<ProtectionFormat>();
        var noneFill = new ProtectionFormat();
        var nonePattern = new PatternFill();
        nonePattern.SetPatternStyle(new FillPatternStyle?(FillPatternStyle.None));
        noneFill.bmlh(nonePattern);
        fillsVar.Add(a.cond().cbcx(noneFill));
        var grayFill = new ProtectionFormat();
        var grayPattern = new PatternFill();
        grayPattern.SetPatternStyle(new FillPatternStyle?(FillPatternStyle.Gray12));
        grayFill.bmlh(grayPattern);
        fillsVar.Add(a.cond().cbcx(grayFill));
        SetFills(fillsVar);
        SetProtections(new ColorPalette<NullableBoolPair>() { a.cond().cbcy(new NullableBoolPair()) });
        SetCellFormats(new List<SheetViewSettings>());
        SetCellStyles(new List<CellStyleRecord2>());
        SetStyleIndexes(a.denz != null ? new ColorPalette<StyleOverrides>((ICollection<StyleOverrides>)a.denz) : new ColorPalette<StyleOverrides>());
        SetSource(a.deoa);
        SetBuiltinIds(a.conf().amox());
        // Registered before the other styles, so its format takes position 0 of cellFormats and,
        // because CreateCellFormat adds its style first, that style takes position 0 of
        // cellStyles.
        AddCellFormat(a.conl());
        AddStyles(a);
    }

    public ColorPalette<IntOrStringValue> GetFonts() {
        return fonts;
    }

    private void SetFonts(ColorPalette<IntOrStringValue> value) {
        fonts = value;
    }

    public ColorPalette<CellAlignment> GetBorders() {
        return borders;
    }

    private void SetBorders(ColorPalette<CellAlignment> value) {
        borders = value;
    }

    public ColorPalette<CharacterFormat> GetAlignments() {
        return alignments;
    }

    private void SetAlignments(ColorPalette<CharacterFormat> value) {
        alignments = value;
    }

    public ColorPalette<CellBorders2> GetNumberFormats() {
        return numberFormats;
    }

    private void SetNumberFormats(ColorPalette<CellBorders2> value) {
        numberFormats = value;
    }

    public ColorPalette<ProtectionFormat> GetFills() {
        return fills;
    }

    private void SetFills(ColorPalette<ProtectionFormat> value) {
        fills = value;
    }

    public ColorPalette<NullableBoolPair> GetProtections() {
        return protections;
    }

    private void SetProtections(ColorPalette<NullableBoolPair> value) {
        protections = value;
    }

    public IList<SheetViewSettings> GetCellFormats() {
        return cellFormats;
    }

    private void SetCellFormats(IList<SheetViewSettings> value) {
        cellFormats = value;
    }

    public IList<CellStyleRecord2> GetCellStyles() {
        return cellStyles;
    }

    private void SetCellStyles(IList<CellStyleRecord2> value) {
        cellStyles = value;
    }

    public ColorPalette<StyleOverrides> GetStyleIndexes() {
        return styleIndexes;
    }

    private void SetStyleIndexes(ColorPalette<StyleOverrides> value) {
        styleIndexes = value;
    }

    public object GetSource() {
        return source;
    }

    private void SetSource(object value) {
        source = value;
    }

    public int[] GetBuiltinIds() {
        return builtinIds;
    }

    private void SetBuiltinIds(int[] value) {
        builtinIds = value;
    }

    [IndexerName("CellFormatIndex")]
    public int this[StyleOverrides a] {
        get {
            return AddCellFormat(a);
        }
    }

    public int FindStyleIndex(StyleOverrides a) {
        return GetStyleIndexes().bsjd(a);
    }

    /// <summary>
    /// Adds each style that fails ctqg() or passes ctqh(), then every style from a.conn(); a style
    /// met twice yields one record because AddCellStyle only builds on a new key.
    /// </summary>
    private void AddStyles(GemBox.Spreadsheet.CellStyleCollection a) {
        foreach (var style in a) {
            if (!style.ctqg() || style.ctqh()) {
                AddCellStyle(style);
            }
        }

        foreach (var style2 in a.conn()) {
            AddCellStyle(style2);
        }
    }

    private int AddCellFormat(StyleOverrides a) {
        // When this lookup leaves cellFormatKeys longer than cellFormats, the key was new, so
        // exactly one format is built and appended, keeping each returned index equal to that
        // format's position.
        var num = cellFormatKeys.bsjd(a);
        if (GetCellFormats().Count < cellFormatKeys.Count) {
            GetCellFormats().Add(CreateCellFormat(a));
        }

        return num;
    }

    private SheetViewSettings CreateCellFormat(StyleOverrides a) {
        // The style is registered first so the format can point at its record through SetLevel.
        var num = AddCellStyle(a.GetStyle());
        var styleRecord = GetCellStyles()[num];
        var format = new SheetViewSettings();
        format.SetSource(a.GetTag() as PropertyBag);
        int rowOffset;
        // Each part follows one rule: an override present in a gives its palette index and sets
        // its flag true; an absent one falls back to the style record's value and leaves the flag
        // null.
        if (a.GetFont() == null) {
            rowOffset = styleRecord.GetRowOffset();
        } else {
            // A font with its own number value uses it directly; otherwise the value is 164 plus
            // the font's palette index, e.g. index 2 gives 166.
            rowOffset = a.GetFont().GetNumberValue() ?? (164 + GetFonts().bsjd(a.GetFont()));
        }
        format.SetRowOffset(rowOffset);
        format.SetColumnOffset(a.GetFill() != null ? GetBorders().bsjd(a.GetFill()) : styleRecord.GetColumnOffset());
        format.SetRowCount(a.GetBorder() != null ? GetAlignments().bsjd(a.GetBorder()) : styleRecord.GetRowCount());
        format.SetColumnCount(a.GetAlignment() != null ? GetNumberFormats().bsjd(a.GetAlignment()) : styleRecord.GetColumnCount());
        format.SetStartRow(a.GetProtection() != null ? GetFills().bsjd(a.GetProtection()) : styleRecord.GetStartRow());
        format.SetEndRow(a.GetNumberFormat() != null ? GetProtections().bsjd(a.GetNumberFormat()) : styleRecord.GetEndRow());
        format.SetLevel(num);
        format.SetShowSeventhFlag(a.GetIsLocked() ? true : default(bool?));
        format.SetShowFirstFlag(a.GetFont() != null ? true : default(bool?));
        format.SetShowSecondFlag(a.GetFill() != null ? true : default(bool?));
        format.SetShowThirdFlag(a.GetBorder() != null ? true : default(bool?));
        format.SetShowFourthFlag(a.GetAlignment() != null ? true : default(bool?));
        format.SetShowFifthFlag(a.GetProtection() != null ? true : default(bool?));
        format.SetShowSixthFlag(a.GetNumberFormat() != null ? true : default(bool?));
        return format;
    }

    private int AddCellStyle(Style a) {
        CellStyleRecord2 styleRecord;
        var num = cellStyleKeys.bsjd(a);
        if (GetCellStyles().Count < cellStyleKeys.Count) {
            styleRecord = CreateCellStyle(a);
            // Receives the position it is about to occupy, read before the Add.
            styleRecord.bjrb(GetCellStyles().Count);
            GetCellStyles().Add(styleRecord);
        }

        return num;
    }

    private CellStyleRecord2 CreateCellStyle(Style a) {
        var overrides = a.ctqd();
        int? builtinId;
        int? level;
        string name;
        ParseBuiltInStyleName(a.Name, out builtinId, out level, out name);
        var styleRecord = new CellStyleRecord2();
        // Unlike a format, every part comes from ctqd() unconditionally, so those overrides must
        // carry a non-null font, since its number value is read directly.
        styleRecord.SetRowOffset(overrides.GetFont().GetNumberValue() ?? (164 + GetFonts().bsjd(overrides.GetFont())));
        styleRecord.SetColumnOffset(GetBorders().bsjd(overrides.GetFill()));
        styleRecord.SetRowCount(GetAlignments().bsjd(overrides.GetBorder()));
        styleRecord.SetColumnCount(GetNumberFormats().bsjd(overrides.GetAlignment()));
        styleRecord.SetStartRow(GetFills().bsjd(overrides.GetProtection()));
        styleRecord.SetEndRow(GetProtections().bsjd(overrides.GetNumberFormat()));
        styleRecord.SetShowSeventhFlag(overrides.GetIsLocked() ? true : default(bool?));
        // Include flags map inversely: an included part leaves the flag null, an excluded one sets
        // it false.
        styleRecord.SetShowFirstFlag(a.IncludeNumber ? default(bool?) : false);
        styleRecord.SetShowSecondFlag(a.IncludeAlignment ? default(bool?) : false);
        styleRecord.SetShowThirdFlag(a.IncludeFont ? default(bool?) : false);
        styleRecord.SetShowFourthFlag(a.IncludeBorder ? default(bool?) : false);
        styleRecord.SetShowFifthFlag(a.IncludeFill ? default(bool?) : false);
        styleRecord.SetShowSixthFlag(a.IncludeProtection ? default(bool?) : false);
        styleRecord.bjrd(builtinId);
        styleRecord.bjrf(level);
        styleRecord.bjrj(name);
        styleRecord.bjrl(a.Hidden || a.ctqb() ? true : default(bool?));
        styleRecord.bjrh(a.ctqh() ? true : default(bool?));
        return styleRecord;
    }

    /// <summary>
    /// For a recognised built-in name, b is the low byte of its code and c is the code shifted
    /// right by eight only when b is 1 or 2, e.g. code 0x0301 gives b 1 and c 3, while code 5 gives
    /// b 5 and c null; unknown names get both null, and d is always the name unchanged.
    /// </summary>
    public static void ParseBuiltInStyleName(string a, out int? b, out int? c, out string d) {
        if (BuiltInStyles.TryGetBuiltInStyle(a, out var e)) {
            b = (int)e & 255;
            int? num;
            num = b.GetValueOrDefault() is not (1 or 2) ? null : (int)e >> 8;
            c = num;
            d = a;
        } else {
            b = null;
            c = null;
            d = a;
        }
    }
}

internal sealed partial class RichValueResolver
{
    private readonly PackageLoadContext context;
    
    private readonly RecordStores store = new RecordStores();

    public RichValueResolver(PackageLoadContext context) {
        this.context = context;
    }

    public RecordStores GetStore() {
        return store;
    }

    public GemBox.Spreadsheet.RichData.RichValueBase ResolveValue(int index) {
        // Null is returned for an index outside the secondary entries or an entry whose level is
        // past the end of the primary list; otherwise the primary item's type text selects cilh or
        // cili, and any other text also yields null.
        if (index < 0 || index >= GetStore().GetSecondaryStore().GetEntries().Count) {
            return null;
        }

        var state = GetStore().GetSecondaryStore().GetEntries()[index];
        if (state.GetLevel() >= GetStore().GetPrimaryStore().ccwe().Count) {
            return null;
        }

        var item = GetStore().GetPrimaryStore().ccwe()[state.GetLevel()];
        var text = item.sfb();
        if (text == StringTable.GetLabel(-535065585)) {
            return cilh(state, item);
        }
        if (text == StringTable.GetLabel(-535065551)) {
            return cili(state, item);
        }

        return null;
    }
}

internal sealed class RichValueTable2 {
    /// <summary>
    /// GetEntries returns this live list, so callers can change it directly; IsEmpty only checks
    /// its count.
    /// </summary>
    private readonly List<ParseState> entries = new List<ParseState>();
    
    private string name;

    public bool IsEmpty() {
        return GetEntries().Count == 0;
    }

    public List<ParseState> GetEntries() {
        return entries;
    }

    public string GetName() {
        return name;
    }

    public void SetName(string value) {
        name = value;
    }
}
