/*
 * Several independent internal types live here: a PDF annotation base that stores its properties
 * as entries of a backing dictionary, an element list that searches nested first or last children
 * for a Cell, and a spreadsheet formula attribute token that reads, writes, sizes and formats
 * itself for two workbook formats. A reference resolver, a palette-driven tile decoder that writes
 * pixel rows, an EMF polyline record that is parsed, drawn and compared by value, and a one-byte
 * alpha pixel with format conversions follow. The types share no state with each other. Each keeps
 * its own fields, and most of the work goes through helper members whose code is not shown here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Every property of this annotation lives as an entry in the dictionary reached through bveh. It
/// is read with aray and written with araz, keyed by the static descriptors below, so the
/// annotation holds no state of its own.
/// </summary>
internal abstract class PdfAnnotationBase : AnnotationBase
{
  /// <summary>
  /// These descriptors are built once in the static constructor. Each pairs a label with the object
  /// type, a number (399 or 400) and the lowest PDF version it belongs to, and all of them are
  /// optional.
  /// </summary>
  internal static readonly ValueDescriptor TitleKey;
  internal static readonly ValueDescriptor InfoDictionary;
  internal static readonly ValueDescriptor DateValue;
  internal static readonly ValueDescriptor ParentDictionary;
  internal static readonly ValueDescriptor LanguageKey;
  internal static readonly ValueDescriptor ReplyModeKey;
  internal static readonly ValueDescriptor DestinationKey;

  private protected PdfAnnotationBase(PdfDictionary2 dictionary)
    : base(dictionary)
  {
  }

  private protected sealed override string GetName() => base.GetName();

  /// <summary>
  /// After the base stores the new name, the date entry is written as null, so every rename drops
  /// any date held before it.
  /// </summary>
  private protected sealed override void SetName(string value)
  {
    base.SetName(value);
    this.SetDateString((string) null);
  }

  public string Title
  {
    // This returns null when the entry is absent and otherwise the stored value's text. Language
    // below follows the same pattern with its own key.
    get => this.bveh.aray(PdfAnnotationBase.TitleKey)?.ToString();
    set => this.bveh.araz(PdfAnnotationBase.TitleKey, GlyphKey.CreateOrNull(value));
  }

  internal void SetOwner(AnnotationBase value)
  {
    // A null owner writes null to the entry. Otherwise the value stored is whatever the owner's
    // __nb4b082ff8199f92e98f18009 returns.
    this.bveh.araz(PdfAnnotationBase.InfoDictionary, value != null ? value.__nb4b082ff8199f92e98f18009() : null);
  }

  private Value2 GetDateValue()
  {
    return EnumNames.cxds(this.bveh, PdfAnnotationBase.DateValue);
  }

  private void SetDateValue(Value2 value)
  {
    this.bveh.araz(PdfAnnotationBase.DateValue, value);
  }

  internal string GetDateString() => PdfDateConverter.apfg(this.GetDateValue());

  internal void SetDateString(string value)
  {
    // A null string writes a null date value. Any other string is converted by
    // PdfDateConverter.apfh with arguments null and 256 before it is stored.
    this.SetDateValue(value != null ? (Value2) PdfDateConverter.apfh(value, null, 256) : (Value2) null);
  }

  public PdfAnnotationBase Parent
  {
    get
    {
      // An entry that is missing, or is not a dictionary, gives a null parent. Otherwise the
      // dictionary is turned into an annotation through AnnotationBase.bvek.
      PdfDictionary2 dictionary = this.bveh.aray(PdfAnnotationBase.ParentDictionary) as PdfDictionary2;
      return dictionary == null ? (PdfAnnotationBase) null : (PdfAnnotationBase) AnnotationBase.bvek(dictionary);
    }
    set
    {
      PdfDictionary2 dictionary = this.bveh;
      ValueDescriptor key = PdfAnnotationBase.ParentDictionary;
      PdfIndirectObject reference;
      // Null clears the reference. A parent is refused only when both annotations have a Popup and
      // the two are different objects: popups P1 and P2 throw, while a missing popup on either
      // side is accepted. The entry stores the parent dictionary's czez reference, not the
      // dictionary itself.
      if (value == null)
        reference = (PdfIndirectObject) null;
      else if (!object.ReferenceEquals(value.Popup, this.Popup) && value.Popup != null && this.Popup != null)
        throw new ArgumentException(StringTable.GetLabel(-535456085), StringTable.GetLabel(-535456207));
      else
        reference = value.bveh.czez();
      dictionary.araz(key, reference);
    }
  }

  public void SetReplyMode(CommentKind value)
  {
    // Reply is written as null, so only the other comment kinds end up as a name entry.
    this.bveh.araz(PdfAnnotationBase.ReplyModeKey, value == CommentKind.Reply ? (Value2) null : (Value2) ColorConverter.aroc<CommentKind>(value));
  }

  public string Language
  {
    get => this.bveh.aray(PdfAnnotationBase.LanguageKey)?.ToString();
    set => this.bveh.araz(PdfAnnotationBase.LanguageKey, GlyphKey.CreateOrNull(value));
  }

  internal void SetDestination(AnnotationKind value)
  {
    // Subclasses can reject kinds through AcceptsDestination, and a rejected kind raises
    // ArgumentException before anything is written.
    if (!this.AcceptsDestination(value))
      throw new ArgumentException(MessageFormatter.bmma((object) value, typeof (AnnotationKind).Name), StringTable.GetLabel(-535456212));
    PdfName name = ColorConverter.aroc<AnnotationKind>(value);
    // If the new name equals the dictionary's aqzp entry, or its aqzq entry when aqzp is absent,
    // null is stored in place of the name. When neither entry exists, Equals(null) is false and
    // the name is stored.
    if (name.Equals((PdfName) this.bveh.aray(PdfDictionary2.aqzp) ?? (PdfName) this.bveh.aray(PdfDictionary2.aqzq)))
      name = (PdfName) null;
    this.bveh.araz(PdfAnnotationBase.DestinationKey, name);
  }

  /// <summary>
  /// The default accepts every kind; overrides narrow the set.
  /// </summary>
  private protected virtual bool AcceptsDestination(AnnotationKind kind) => true;

  /// <summary>
  /// The base copies its part first. The cast then throws InvalidCastException if src is not a
  /// PdfAnnotationBase.
  /// </summary>
  internal override void __n82d0dec08079628665fdbb4a(AnnotationBase src)
  {
    base.__n82d0dec08079628665fdbb4a(src);
    this.CopyPropertiesFrom((PdfAnnotationBase) src);
  }

  private void CopyPropertiesFrom(PdfAnnotationBase src)
  {
    this.Title = src.Title;
    this.Language = src.Language;
    this.bveh.araz(PdfAnnotationBase.DestinationKey, src.bveh.aray(PdfAnnotationBase.DestinationKey));
    // The destination entry is copied unchanged, but the date passes through PdfDateConverter.apfi
    // rather than being shared as is.
    this.SetDateValue(PdfDateConverter.apfi(src.GetDateValue()));
  }

  static PdfAnnotationBase()
  {
    PdfAnnotationBase.TitleKey = new ValueDescriptor(StringTable.GetLabel(-535600638), ObjectType.String, 399, PdfVersion.PDF_1_1, PdfRequirement.Optional, default (PdfRequirement?));
    PdfAnnotationBase.InfoDictionary = new ValueDescriptor(StringTable.GetLabel(-535456104), ObjectType.Dictionary, 399, PdfVersion.PDF_1_3, PdfRequirement.Optional, default (PdfRequirement?));
    PdfAnnotationBase.DateValue = new ValueDescriptor(StringTable.GetLabel(-535458276), ObjectType.Date, 400, PdfVersion.PDF_1_5, PdfRequirement.Optional, default (PdfRequirement?));
    PdfAnnotationBase.ParentDictionary = new ValueDescriptor(StringTable.GetLabel(-535456108), ObjectType.Dictionary, 400, PdfVersion.PDF_1_5, PdfRequirement.Optional, default (PdfRequirement?));
    PdfAnnotationBase.LanguageKey = new ValueDescriptor(StringTable.GetLabel(-535456114), ObjectType.String, 400, PdfVersion.PDF_1_5, PdfRequirement.Optional, default (PdfRequirement?));
    PdfAnnotationBase.ReplyModeKey = new ValueDescriptor(StringTable.GetLabel(-535456071), ObjectType.Name, 400, PdfVersion.PDF_1_6, PdfRequirement.Optional, default (PdfRequirement?));
    PdfAnnotationBase.DestinationKey = new ValueDescriptor(StringTable.GetLabel(-535456078), ObjectType.Name, 400, PdfVersion.PDF_1_6, PdfRequirement.Optional, default (PdfRequirement?));
  }
}

/// <summary>
/// The items are owned by one parent node. Attach and Detach set or clear each item's parent
/// through bern, so adding or removing an item also updates that item's link back to its container.
/// </summary>
internal sealed class ElementList : Sequence<DocumentElement>
{
  private readonly ILayoutNode Element;

  internal ElementList(ILayoutNode parent) => this.Element = parent;

  public ILayoutNode GetElement() => this.Element;

  /// <summary>
  /// This cast requires the parent node to also be a StyleBase2; otherwise it throws
  /// InvalidCastException.
  /// </summary>
  private protected override StyleBase2 GetContainer() => (StyleBase2) this.GetElement();

  private protected override void Attach(DocumentElement item) => item.bern(this);

  private protected override void Detach(DocumentElement item) => item.bern((ILayoutNode) null);

  /// <summary>
  /// Starting at defg, the search descends into each non-Cell element's own Elements.defg until a
  /// Cell appears or an empty level gives null. For example, if the first item contains a Cell as
  /// its first item, that Cell is returned after one step.
  /// </summary>
  public Cell FindFirstCap()
  {
    DocumentElement element = this.defg;
    Cell cell = element as Cell;
    while (element != null && cell == null)
    {
      element = ((ILayoutNode) element).Elements.defg;
      cell = element as Cell;
    }
    return cell;
  }

  /// <summary>
  /// This mirrors FindFirstCap, but it follows defi at each level.
  /// </summary>
  public Cell FindLastCap()
  {
    DocumentElement element = this.defi;
    Cell cell = element as Cell;
    while (element != null && cell == null)
    {
      element = ((ILayoutNode) element).Elements.defi;
      cell = element as Cell;
    }
    return cell;
  }
}

internal sealed partial class AttrPtg : ConstantPtgBase, IFormulaResolver
{
  /// <summary>
  /// The shared instance has only flag bit 16 set, a count of 0, no index array and a final index
  /// of -1.
  /// </summary>
  internal static readonly AttrPtg EmptyRecord;
  /// <summary>
  /// This flag byte selects the token's variant. Each bit is tested through the BitFieldCache
  /// fields set in the static constructor.
  /// </summary>
  private byte Flags;
  /// <summary>
  /// This 16-bit payload depends on the variant. It is the index array length when bit 4 is set, a
  /// packed type and index for bit 64, and an id for bits 2 and 8.
  /// </summary>
  private short Count2;
  /// <summary>
  /// This array is present only for bit 4 tokens. In every other case it is null and FinalIndex is
  /// -1.
  /// </summary>
  private int[] Indices;
  private int FinalIndex;

  public AttrPtg()
  {
    this.Indices = (int[]) null;
    this.FinalIndex = -1;
  }

  public AttrPtg(IBinaryReader reader, WorkbookFormat ver = WorkbookFormat.Xls)
  {
    // The layout is a flag byte and a 16-bit count. When bit 4 is set, that many indices follow,
    // then one final index of the same width: 2 unsigned bytes each in Xls, 4 bytes each in any
    // other format.
    this.Flags = (byte) reader.ReadByte();
    this.Count2 = reader.ReadShort();
    if (this.HasBit4())
    {
      int[] numArray = new int[(int) this.Count2];
      for (int index = 0; index < numArray.Length; ++index)
      {
        if (ver == WorkbookFormat.Xls)
          numArray[index] = (int) reader.ReadUShort();
        else
          numArray[index] = reader.ReadInt();
      }
      this.Indices = numArray;
      if (ver == WorkbookFormat.Xls)
        this.FinalIndex = (int) reader.ReadUShort();
      else
        this.FinalIndex = reader.ReadInt();
    }
    else
    {
      this.Indices = (int[]) null;
      this.FinalIndex = -1;
    }
  }

  private AttrPtg(int bitMask, int extInfo, int[] template, int keyIdx)
  {
    this.Flags = (byte) bitMask;
    this.Count2 = (short) extInfo;
    this.Indices = template;
    this.FinalIndex = keyIdx;
  }

  static AttrPtg()
  {
    AttrPtg.FlagBit1 = BitFieldCache.GetBitField(1);
    AttrPtg.FlagBit2 = BitFieldCache.GetBitField(2);
    AttrPtg.FlagBit4 = BitFieldCache.GetBitField(4);
    AttrPtg.FlagBit8 = BitFieldCache.GetBitField(8);
    AttrPtg.FlagBit16 = BitFieldCache.GetBitField(16 /*0x10*/);
    AttrPtg.FlagBit32 = BitFieldCache.GetBitField(32 /*0x20*/);
    AttrPtg.FlagBit64 = BitFieldCache.GetBitField(64 /*0x40*/);
    AttrPtg.FlagBit128 = BitFieldCache.GetBitField(128 /*0x80*/);
    AttrPtg.EmptyRecord = new AttrPtg(16 /*0x10*/, 0, (int[]) null, -1);
  }

  public static AttrPtg CreateTyped(AttrPtg.cfl type, int index)
  {
    // The type fills the low byte and the index fills the high byte, with only the index's low 8
    // bits kept. Type 3 and index 2 give 3 | 512 = 515.
    int num = (int) type & 255 | index << 8 & 65535;
    int bitMask = AttrPtg.FlagBit64.cnhw(0);
    return new AttrPtg(bitMask, num, (int[]) null, -1);
  }

  public static AttrPtg CreateBit2(int shapeId)
  {
    int bitMask = AttrPtg.FlagBit2.cnhw(0);
    return new AttrPtg(bitMask, shapeId, (int[]) null, -1);
  }

  public static AttrPtg CreateBit8(int colorId)
  {
    int bitMask = AttrPtg.FlagBit8.cnhw(0);
    return new AttrPtg(bitMask, colorId, (int[]) null, -1);
  }

  public static AttrPtg CreateBit16()
  {
    int bitMask = AttrPtg.FlagBit16.cnhw(0);
    return new AttrPtg(bitMask, 0, (int[]) null, -1);
  }

  public bool HasBit1() => AttrPtg.FlagBit1.cnhv(this.Flags);

  public bool HasBit2() => AttrPtg.FlagBit2.cnhv(this.Flags);

  public void SetBit2(bool use)
  {
    this.Flags = AttrPtg.FlagBit2.cnid(this.Flags, use);
  }

  public bool HasBit4() => AttrPtg.FlagBit4.cnhv(this.Flags);

  public bool HasBit16() => AttrPtg.FlagBit16.cnhv(this.Flags);

  public void SetBit16(bool use)
  {
    this.Flags = AttrPtg.FlagBit16.cnid(this.Flags, use);
  }

  public bool HasBit32() => AttrPtg.FlagBit32.cnhv(this.Flags);

  public bool HasBit64() => AttrPtg.FlagBit64.cnhv(this.Flags);

  public bool HasBit8() => AttrPtg.FlagBit8.cnhv(this.Flags);

  public bool HasBit128() => AttrPtg.FlagBit128.cnhv(this.Flags);

  public short GetCount() => this.Count2;

  public void SetCount(short value) => this.Count2 = value;

  /// <summary>
  /// A copy is returned, so callers cannot change the token's own array.
  /// </summary>
  public int[] GetIndices() => (int[]) this.Indices.Clone();

  /// <summary>
  /// The final index exists only alongside an index array. Tokens without one throw
  /// InvalidOperationException here.
  /// </summary>
  public int GetFinalIndex()
  {
    if (this.Indices == null)
      throw new InvalidOperationException(StringTable.GetLabel(-535821954));
    return this.FinalIndex;
  }

  public override string ToString()
  {
    StringBuilder sb = new StringBuilder(64);
    sb.Append(this.GetType().Name).Append(StringTable.GetLabel(-535622967));
    if (this.HasBit1())
      sb.Append(StringTable.GetLabel(-535821980));
    // This splits the packed payload back into its high and low bytes, matching the packing in
    // CreateTyped.
    if (this.HasBit64())
    {
      sb.Append(StringTable.GetLabel(-535822188)).Append(this.Count2 >> 8 & 255);
      sb.Append(StringTable.GetLabel(-535822201)).Append(this.Count2 & 255).Append(' ');
    }
    // Only the first of bits 2, 4, 8, 16 and 32 that is set adds its label.
    if (this.HasBit2())
      sb.Append(StringTable.GetLabel(-535822156)).Append(this.GetCount());
    else if (this.HasBit4())
      sb.Append(StringTable.GetLabel(-535822173)).Append(this.GetCount());
    else if (this.HasBit8())
      sb.Append(StringTable.GetLabel(-535822136)).Append(this.GetCount());
    else if (this.HasBit16())
      sb.Append(StringTable.GetLabel(-535822087));
    else if (this.HasBit32())
      sb.Append(StringTable.GetLabel(-535822092));
    sb.Append(']');
    return sb.ToString();
  }

  public override void WriteTo(BiffWriter writer)
  {
    this.Resolve(writer, WorkbookFormat.Xls);
  }

  public void Resolve(BiffWriter writer, WorkbookFormat version)
  {
    // The bytes are written in the same order the reading constructor expects: the opcode byte (25
    // plus cngk), then the flags and the count. Indices and the final index follow only when the
    // array exists.
    writer.WriteByte(25 + this.cngk());
    writer.WriteByte(this.Flags);
    writer.WriteShort(this.Count2);
    int[] indices = this.Indices;
    if (indices == null)
      return;
    for (int index = 0; index < indices.Length; ++index)
    {
      if (version == WorkbookFormat.Xls)
        writer.WriteShort(indices[index]);
      else
        writer.WriteInt(indices[index]);
    }
    if (version == WorkbookFormat.Xls)
      writer.WriteShort(this.FinalIndex);
    else
      writer.WriteInt(this.FinalIndex);
  }

  public override int GetSize() => this.ResolveIndex(WorkbookFormat.Xls);

  /// <summary>
  /// The fixed 4 bytes cover the opcode, the flags and the 16-bit count. The indices plus the final
  /// index are added on top: 3 indices take 4 + 4×2 = 12 bytes in Xls and 4 + 4×4 = 20 bytes in the
  /// other format.
  /// </summary>
  public int ResolveIndex(WorkbookFormat version)
  {
    if (this.Indices == null)
      return 4;
    return 4 + (this.Indices.Length + 1) * (version == WorkbookFormat.Xls ? 2 : 4);
  }

  /// <summary>
  /// The precedence is bit 64 first, which returns the argument unchanged, then bit 2, then bit 8.
  /// Bit 8 puts the prefix straight before the argument, while bit 2 and the fallback wrap the
  /// argument in labels. args must hold at least one item, matching GetMinArgs.
  /// </summary>
  public string FormatWithArgs(string[] args)
  {
    if (AttrPtg.FlagBit64.cnhv(this.Flags))
      return args[0];
    if (AttrPtg.FlagBit2.cnhv(this.Flags))
      return string.Concat(this.__n150fb85bbc16ee227d8c26fe(), StringTable.GetLabel(-535621360), args[0], StringTable.GetLabel(-535621368));
    if (AttrPtg.FlagBit8.cnhv(this.Flags))
      return string.Concat(this.__n150fb85bbc16ee227d8c26fe(), args[0]);
    return string.Concat(this.__n150fb85bbc16ee227d8c26fe(), StringTable.GetLabel(-535621360), args[0], StringTable.GetLabel(-535621368));
  }

  public int GetMinArgs() => 1;

  public int GetMaxArgs() => -1;

  /// <summary>
  /// Bits are checked in the order 1, 2, 4, 8, 16, 32, 64. Bit 8 and bit 64 give an empty name, and
  /// a token with none of these bits gives the last label.
  /// </summary>
  public override string GetDisplayName()
  {
    if (AttrPtg.FlagBit1.cnhv(this.Flags))
      return StringTable.GetLabel(-535822110);
    if (AttrPtg.FlagBit2.cnhv(this.Flags))
      return StringTable.GetLabel(-535629500);
    if (AttrPtg.FlagBit4.cnhv(this.Flags))
      return StringTable.GetLabel(-535822325);
    if (AttrPtg.FlagBit8.cnhv(this.Flags))
      return string.Empty;
    if (AttrPtg.FlagBit16.cnhv(this.Flags))
      return StringTable.GetLabel(-535822280);
    if (AttrPtg.FlagBit32.cnhv(this.Flags))
      return StringTable.GetLabel(-535822286);
    return AttrPtg.FlagBit64.cnhv(this.Flags) ? string.Empty : StringTable.GetLabel(-535822299);
  }

  /// <summary>
  /// The index array is cloned, so the copy and the original never share mutable state.
  /// </summary>
  public object CloneRecord()
  {
    int[] clone;
    if (this.Indices != null)
      clone = (int[]) this.Indices.Clone();
    else
      clone = (int[]) null;
    return (object) new AttrPtg((int) this.Flags, (int) this.Count2, clone, this.FinalIndex);
  }
}

internal sealed class ReferenceResolver2 : kgm
{
  public ReferenceResolver2()
  {
  }

  protected override string ResolveReference(
    bool posIsAbs,
    NameRegistry self,
    fhk opSet,
    ref PrintSetup pos,
    ref string sheetName,
    ref string v,
    ref int sheetIndex)
  {
    // sheetIndex always takes self.columnOffset. A positive value returns null; zero or a negative
    // value returns a label. The other ref arguments are left unchanged.
    sheetIndex = self.columnOffset;
    return sheetIndex > 0 ? (string) null : StringTable.GetLabel(-535806387);
  }
}

internal sealed class PaletteTileDecoder<T0> : PixelReaderBase<T0> where T0 : unmanaged, IPixel<T0>
{
  /// <summary>
  /// This stores the allocator passed in; the methods shown here do not read it.
  /// </summary>
  private readonly MemoryAllocator Header;
  private readonly kbm Palette;
  /// <summary>
  /// Only the first entry is used, as the padding input for DecodeRows. When the array is null,
  /// rows have no padding.
  /// </summary>
  private readonly ushort[] RowPadding;

  public PaletteTileDecoder(
    MemoryAllocator carrierFormat,
    Rational[] sourceColorTables,
    Rational[] targetColorTables,
    ushort[] transparentColorKeyIndices)
  {
    this.Header = carrierFormat;
    this.Palette = new kbm(sourceColorTables, targetColorTables);
    this.RowPadding = transparentColorKeyIndices;
  }

  private void DecodeRows(PixelBuffer2<T0> dataBuffer, int x, int y, int w, int h, ReadOnlySpan<byte> data)
  {
    int index1 = 0;
    int num1 = 0;
    // num1 is the extra pixel count per row that gnu.biqo derives from w and RowPadding[0]. Those
    // pixels occupy the source data but are never written.
    if (this.RowPadding != null)
      num1 = gnu.biqo(w, (int) this.RowPadding[0]);
    for (int index2 = y; index2 < y + h; ++index2)
    {
      Span<T0> span = dataBuffer.cfkg(index2).Slice(x, w);
      for (int index3 = 0; index3 < span.Length; ++index3)
      {
        // Each source pixel is 3 bytes. The palette maps them to a scratch color, which is then
        // stored into the row slice starting at column x.
        PixelScratch color = this.Palette.cezb(data[index1], data[index1 + 1], data[index1 + 2]);
        T0 pixel = new T0();
        pixel.SetFromHdk(color);
        span[index3] = pixel;
        index1 += 3;
      }
      // The padding pixels are skipped after each row, so the source stride is (w + num1) × 3
      // bytes.
      index1 += num1 * 3;
    }
  }

  private static void UntileBlocks(
    int sourceImageWidth,
    int sourceImageHeight,
    int sourceImageBlockWidth,
    int sourceImageBlockHeight,
    ReadOnlySpan<byte> data,
    Span<byte> buffer)
  {
    // Both dimensions are enlarged by gnu.biqo relative to the block size, and the output buffer
    // must hold 3 bytes for every pixel of the enlarged image.
    sourceImageWidth += gnu.biqo(sourceImageWidth, sourceImageBlockWidth);
    sourceImageHeight += gnu.biqo(sourceImageHeight, sourceImageBlockHeight);
    int num1 = sourceImageBlockWidth * sourceImageBlockHeight;
    int num2 = sourceImageWidth / sourceImageBlockWidth;
    int num3 = sourceImageHeight / sourceImageBlockHeight;
    // Each block holds width × height index bytes followed by 2 extra bytes. A 4×4 block takes 18
    // bytes, and block k starts at offset 18k.
    int blockSize = num1 + 2;
    // The descending loops do not change the result, because each output triple is written by
    // exactly one block position.
    for (int index1 = num3 - 1; index1 >= 0; --index1)
    {
      for (int index2 = num2 - 1; index2 >= 0; --index2)
      {
        int num4 = index1 * num2 + index2;
        ReadOnlySpan<byte> block = data.Slice(num4 * blockSize, blockSize);
        // The block's two trailing bytes go into channels 2 and 1 of every pixel in that block,
        // and the per-pixel byte goes into channel 0.
        byte num5 = block[num1 + 1];
        byte num6 = block[num1];
        for (int index3 = sourceImageBlockHeight - 1; index3 >= 0; --index3)
        {
          for (int index4 = sourceImageBlockWidth - 1; index4 >= 0; --index4)
          {
            // Pixel (row r, column c) inside block (row br, column bc) lands at 3 × ((br ×
            // blockHeight + r) × width + bc × blockWidth + c).
            int index5 = 3 * ((index1 * sourceImageBlockHeight + index3) * sourceImageWidth + index2 * sourceImageBlockWidth + index4);
            buffer[index5 + 2] = num5;
            buffer[index5 + 1] = num6;
            buffer[index5] = block[index3 * sourceImageBlockWidth + index4];
          }
        }
      }
    }
  }
}

internal sealed class PolylineRecord : EmfRecord
{
  private readonly RectL Header;
  /// <summary>
  /// ElementCount is the number of polylines and PointCount is the total number of points. Indices
  /// holds each polyline's point count, and Points holds all points back to back.
  /// </summary>
  private readonly uint ElementCount;
  private readonly uint PointCount;
  private readonly IReadOnlyList<uint> Indices;
  private readonly IReadOnlyList<DataSection> Points;

  private PolylineRecord(
    EmfRecordType code,
    uint pos,
    RectL a,
    uint b,
    uint c,
    IReadOnlyList<uint> d,
    IReadOnlyList<DataSection> e)
    : base(code, pos)
  {
    this.Header = a;
    this.ElementCount = b;
    this.PointCount = c;
    this.Indices = d;
    this.Points = e;
  }

  protected PolylineRecord(PolylineRecord source)
    : base((EmfRecord) source)
  {
    this.Header = source.Header;
    this.ElementCount = source.ElementCount;
    this.PointCount = source.PointCount;
    this.Indices = source.Indices;
    this.Points = source.Points;
  }

  protected override Type GetRecordType() => typeof (PolylineRecord);

  public RectL GetHeader() => this.Header;

  public uint GetElementCount() => this.ElementCount;

  public uint GetPointCount() => this.PointCount;

  public IReadOnlyList<uint> GetIndices() => this.Indices;

  public IReadOnlyList<DataSection> GetPoints() => this.Points;

  public static PolylineRecord ReadFrom(Stream stream, EmfRecordType recordType, uint position)
  {
    RectL header = RectL.cdhm(stream);
    uint num1 = StreamExtensions.ReadUInt32LE(stream);
    uint num2 = StreamExtensions.ReadUInt32LE(stream);
    // All arithmetic is in long, so large uint counts cannot overflow. On seekable streams, counts
    // whose minimum size of 4 bytes per count plus PointCount bytes exceeds the remaining length
    // are rejected before any allocation; non-seekable streams skip this check.
    if (stream.CanSeek && (long) num1 * 4L + (long) num2 > stream.Length - stream.Position)
      throw new InvalidDataException();
    List<uint> countList = new List<uint>();
    for (long index = 0; index < (long) num1; ++index)
      countList.Add(StreamExtensions.ReadUInt32LE(stream));
    uint[] counts = countList.ToArray();
    List<DataSection> pointList = new List<DataSection>();
    for (long index = 0; index < (long) num2; ++index)
      pointList.Add(DataSection.xtj(stream));
    DataSection[] points = pointList.ToArray();
    return new PolylineRecord(recordType, position, header, num1, num2, (IReadOnlyList<uint>) counts, (IReadOnlyList<DataSection>) points);
  }

  /// <summary>
  /// All drawing happens inside the state scope returned by dcla. The scope is disposed when the
  /// loop ends, even if drawing throws.
  /// </summary>
  public override void WriteTo(EmfRenderContext s)
  {
    using (EmfRenderContext.mpl state = s.dcla())
    {
      int num = 0;
      // A running offset advances by each polyline's count. With counts [3, 0, 2] over 5 points,
      // points 0–2 form the first polyline, the zero count is skipped, and points 3–4 form the
      // last.
      for (int index = 0; (long) index < (long) this.GetElementCount(); ++index)
      {
        int n = (int) this.GetIndices()[index];
        if (n != 0)
        {
          state.dcmo().dcgg(((IEnumerable<DataSection>) this.GetPoints()).Skip<DataSection>(num).Take<DataSection>(n).Select<DataSection, Vector2>(x => (Vector2) x), n, true, true);
          num += n;
        }
      }
    }
  }

  public override string ToString()
  {
    StringBuilder stringBuilder = new StringBuilder(StringTable.GetLabel(-535618960));
    stringBuilder.Append(StringTable.GetLabel(-535621294));
    if (this.AppendFields(stringBuilder))
      stringBuilder.Append(' ');
    stringBuilder.Append('}');
    return stringBuilder.ToString();
  }

  /// <summary>
  /// The separator is added only when the base wrote fields. This method always returns true, so
  /// ToString always adds a space before the closing brace.
  /// </summary>
  protected override bool AppendFields(StringBuilder sb)
  {
    if (base.AppendFields(sb))
      sb.Append(StringTable.GetLabel(-535621664));
    sb.Append(StringTable.GetLabel(-535621536));
    sb.Append(this.GetHeader().ToString());
    sb.Append(StringTable.GetLabel(-535618971));
    sb.Append(this.GetElementCount().ToString());
    sb.Append(StringTable.GetLabel(-535618887));
    sb.Append(this.GetPointCount().ToString());
    sb.Append(StringTable.GetLabel(-535618175));
    sb.Append((object) this.GetIndices());
    sb.Append(StringTable.GetLabel(-535618902));
    sb.Append((object) this.GetPoints());
    return true;
  }

  public static bool operator !=(PolylineRecord a, PolylineRecord b) => !(a == b);

  /// <summary>
  /// This is null-safe: two nulls are equal, and a null left side is equal only to another null.
  /// </summary>
  public static bool operator ==(PolylineRecord a, PolylineRecord b)
  {
    return object.ReferenceEquals(a, b) || (object) a != null && a.Equals(b);
  }

  /// <summary>
  /// The hash combines the same fields that Equals compares, so equal records hash alike.
  /// </summary>
  public override int GetHashCode() => ((((base.GetHashCode() * -1521134295 + EqualityComparer<RectL>.Default.GetHashCode(this.Header)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.ElementCount)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.PointCount)) * -1521134295 + EqualityComparer<IReadOnlyList<uint>>.Default.GetHashCode(this.Indices)) * -1521134295 + EqualityComparer<IReadOnlyList<DataSection>>.Default.GetHashCode(this.Points);

  public override bool Equals(object obj) => this.Equals(obj as PolylineRecord);

  public sealed override bool Equals(EmfRecord obj) => this.Equals((object) obj);

  /// <summary>
  /// The lists use their default equality, which for the arrays built by ReadFrom is reference
  /// equality. A clone shares its source's lists and so compares equal to it.
  /// </summary>
  public bool Equals(PolylineRecord obj)
  {
    return (object) this == (object) obj || base.Equals((EmfRecord) obj) && EqualityComparer<RectL>.Default.Equals(this.Header, obj.Header) && EqualityComparer<uint>.Default.Equals(this.ElementCount, obj.ElementCount) && EqualityComparer<uint>.Default.Equals(this.PointCount, obj.PointCount) && EqualityComparer<IReadOnlyList<uint>>.Default.Equals(this.Indices, obj.Indices) && EqualityComparer<IReadOnlyList<DataSection>>.Default.Equals(this.Points, obj.Points);
  }

  /// <summary>
  /// This uses the copy constructor, so the clone shares the index and point lists rather than
  /// copying them.
  /// </summary>
  public override EmfRecord CloneRecord() => (EmfRecord) new PolylineRecord(this);
}

/// <summary>
/// This pixel holds only an alpha byte. Conversions from formats that carry alpha keep that
/// channel, formats without alpha become fully opaque (255), and color channels are discarded.
/// </summary>
internal struct AlphaValue : IVector4Holder
{
  private byte Value;

  public AlphaValue(byte mask) => this.SetValue(mask);

  public AlphaValue(float percentage) => this.SetValue(AlphaValue.ToByte(percentage));

  public readonly byte GetValue() => this.Value;

  public void SetValue(byte value) => this.Value = value;

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static bool operator ==(AlphaValue a, AlphaValue b) => a.Equals(b);

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static bool operator !=(AlphaValue a, AlphaValue b) => !a.Equals(b);

  /// <summary>
  /// Each call creates a new serializer, but they all share one cached schema.
  /// </summary>
  public readonly FallbackRowReader<AlphaValue> CreateRowReader() => new AlphaValue.AlphaSerializer();

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void SetVector(Vector4 color)
  {
    this.SetFromVector(color);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public readonly Vector4 GetVector() => this.ToVector();

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void SetFromVector(Vector4 color)
  {
    this.SetValue(AlphaValue.ToByte(color.W));
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public readonly Vector4 ToVector()
  {
    // Color channels are zero and alpha is scaled to the range 0 to 1, so 255 gives 1.0 and 128
    // gives about 0.502.
    return new Vector4(0.0f, 0.0f, 0.0f, this.GetValue() / 255f);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void SetFromLio(lio color)
  {
    this.SetValue(color.cmpw);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void SetFromIar(iar color)
  {
    this.SetValue(byte.MaxValue);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void SetFromFgk(Slot2 formatting)
  {
    this.SetValue(formatting.bagj);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void SetFromGde(gde formatting)
  {
    this.SetValue(formatting.bfrv);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void SetFromLew(Luma colorStop)
  {
    this.SetVector(colorStop.GetVector());
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void SetFromCdl(Sample color)
  {
    this.SetValue(byte.MaxValue);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void SetFromNa(ColorKey color)
  {
    this.SetValue(byte.MaxValue);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void SetFromAss(GrayAlpha8 color)
  {
    this.SetValue(color.wtz);
  }

  /// <summary>
  /// The 16-bit alpha is reduced to a byte through ColorMath2.clsq.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void SetFromEz(GrayAlpha16 formatting)
  {
    this.SetValue(ColorMath2.clsq(formatting.nqo));
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void SetFromGni(Rgb24 color)
  {
    this.SetValue(byte.MaxValue);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void SetFromHdk(PixelScratch color)
  {
    this.SetValue(color.bmrh);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void ExportTo(ref PixelScratch color)
  {
    // The target is cleared first, so only the alpha field carries data afterward.
    color = default (PixelScratch);
    color.bmrh = this.GetValue();
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void SetFromKxp(Rgb48 color)
  {
    this.SetValue(byte.MaxValue);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void SetFromXh(Rgba64 color)
  {
    this.SetVector(color.GetVector());
  }

  public readonly override bool Equals(object obj)
  {
    if (!(obj is AlphaValue other))
      return false;
    return this.Equals(other);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public readonly bool Equals(AlphaValue other) => this.GetValue().Equals(other.GetValue());

  public readonly override string ToString()
  {
    return StringTable.GetLabel(-535574619) + this.GetValue().ToString() + StringTable.GetLabel(-535621368);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public readonly override int GetHashCode() => this.GetValue().GetHashCode();

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static byte ToByte(float percentage)
  {
    // The value passes through MathHelper.aglr with bounds 0 and 1, then is scaled by 255 and
    // rounded. Math.Round uses banker's rounding, so 0.5 gives 127.5, which becomes 128.
    return (byte) Math.Round((double) (MathHelper.aglr(percentage, 0.0f, 1f) * 255f));
  }

  internal sealed class AlphaSerializer : FallbackRowReader<AlphaValue>
  {
    private static readonly Lazy<PixelFormatInfo> SchemaCache;

    public AlphaSerializer()
    {
    }

    static AlphaSerializer()
    {
      // The schema is built on first use. Thread-safe Lazy mode means concurrent first calls still
      // create only one instance.
      AlphaValue.AlphaSerializer.SchemaCache = new Lazy<PixelFormatInfo>(() => PixelFormatInfo.ForPixel<AlphaValue>(AlphaState.Unassociated), true);
    }

    public override PixelFormatInfo GetSchema() => AlphaValue.AlphaSerializer.SchemaCache.Value;
  }
}
