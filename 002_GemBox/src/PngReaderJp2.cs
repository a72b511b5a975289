/*
 * Reads the box layout of an image stream when constructed and keeps the boxes it finds for later
 * queries. ParseBoxes walks the top-level boxes, checks the first two box types, rejects one type,
 * and descends into a marked box whose children supply the header, colour specification, channel
 * definition, component mapping and palette. The accessors fall back to defaults or to the
 * codestream reader when an optional box is absent, and ToString prints each box found, indented
 * under a summary line.
 */
using System;
using System.Text;

sealed class PngReaderJp2
{
  public Arguments Metadata;
  public dcd CodestreamSource;
  PackedBitTable palette;
  PaletteTable componentMapping;
  ColorSpecBox colorSpec;
  csg channelDefinition;
  cvh header;
  IByteStream stream;

  /// <summary>
  /// Parsing runs inside the constructor, so a malformed stream throws CustomDataException here.
  /// </summary>
  public PngReaderJp2(IByteStream signatureStream, dcd reader, Arguments signatureProperies)
  {
    this.Metadata = signatureProperies;
    this.stream = signatureStream;
    this.CodestreamSource = reader;
    this.ParseBoxes();
  }

  public static readonly string LineBreak = Environment.NewLine;

  /// <summary>
  /// colorSpec is optional in ParseBoxes, so this accessor and the other colour accessors need a
  /// colour specification box to have been found.
  /// </summary>
  public byte[] GetIccProfile() => this.colorSpec.GetIccProfile();

  public PngReaderJp2.ColourSpecMethod GetColourMethod() => this.colorSpec.GetMethod();

  public PackedBitTable GetPalette() => this.palette;

  public int GetPaletteEntryCount() => this.palette == null ? 0 : this.palette.ChannelCount();

  public bool HasPalette() => this.palette != null;

  public static string IndentLines(string indent, StringBuilder text) => PngReaderJp2.IndentLines(indent, text.ToString());

  /// <summary>
  /// Walks backwards so that each insertion leaves the earlier, still unscanned positions in place,
  /// and adds indent after every character that matches the first character of LineBreak; the
  /// leading indent covers the first line.
  /// </summary>
  public static string IndentLines(string indent, string text)
  {
    StringBuilder stringBuilder = new StringBuilder(text);
    char ch = PngReaderJp2.LineBreak[0];
    for (int index = stringBuilder.Length; --index > 0; )
    {
      if ((int) stringBuilder[index] == (int) ch)
        stringBuilder.Insert(index + 1, indent);
    }
    return indent + stringBuilder.ToString();
  }

  protected internal void ParseBoxes()
  {
    int boxType;
    long boxLength = 0;
    int position = 0;
    // Each box header is read into 16 bytes: a 4-byte length at 0, a 4-byte type at 4 and, when
    // the length field is 1, an 8-byte length at 8.
    byte[] buffer = new byte[16 /*0x10*/];
    int boxIndex = 0;
    while (true)
    {
      this.stream.SetPosition(position);
      this.stream.Write(buffer, 0, 16 /*0x10*/);
      boxLength = BinaryRecordBase.alaa(buffer, 0);
      if (boxLength == 1L)
        boxLength = BinaryRecordBase.ReadBigEndianInt64(buffer, 8);
      boxType = BinaryRecordBase.alaa(buffer, 4);
      // The first two boxes must carry fixed types, one type is refused anywhere, and the loop
      // stops at the box whose children are read next.
      if (boxIndex == 0 && boxType != 1783636000)
        throw new CustomDataException(ResourceStrings.ResolveString(1898384836));
      if (boxIndex == 1 && boxType != 1718909296)
        throw new CustomDataException(ResourceStrings.ResolveString(1898384867));
      if (boxType == 1785737827)
        throw new CustomDataException(ResourceStrings.ResolveString(1898381886));
      if (boxType == 1785737832)
        break;
      ++boxIndex;
      position = (int) ((long) position + boxLength);
    }
    // Child boxes start after the 8-byte header, or after 16 bytes with the long length, and end
    // at the parent's end; a parent at 40 with length 200 has children from 48 to 240.
    long end = (long) position + boxLength;
    if (BinaryRecordBase.alaa(buffer, 0) == 1)
      position += 8;
    for (position += 8; (long) position < end; position = (int) ((long) position + boxLength))
    {
      this.stream.SetPosition(position);
      this.stream.Write(buffer, 0, 16 /*0x10*/);
      boxLength = BinaryRecordBase.alaa(buffer, 0);
      // Child boxes that use the long length form are refused.
      if (boxLength == 1L)
        throw new CustomDataException(ResourceStrings.ResolveString(1898381914));
      boxType = BinaryRecordBase.alaa(buffer, 4);
      // Each known child type is parsed from its own start position; other types are skipped, and
      // a repeated type replaces the earlier one.
      switch (boxType)
      {
        case 1768449138:
          this.header = new cvh(this.stream, position);
          break;
        case 1668246642:
          this.colorSpec = new ColorSpecBox(this.stream, position);
          break;
        case 1667523942:
          this.channelDefinition = new csg(this.stream, position);
          break;
        case 1668112752:
          this.componentMapping = new PaletteTable(this.stream, position);
          break;
        case 1885564018:
          this.palette = new PackedBitTable(this.stream, position);
          break;
      }
    }
    if (this.header == null)
      throw new CustomDataException(ResourceStrings.ResolveString(1898381932));
    // The palette and the component mapping must appear together or not at all.
    if (this.palette == null && this.componentMapping != null || this.palette != null && this.componentMapping == null)
      throw new CustomDataException(ResourceStrings.ResolveString(1898381965));
  }

  /// <summary>
  /// Channel definitions are queried with a one-based number; without them, each channel maps to
  /// itself.
  /// </summary>
  public int MapChannel(int channel) => this.channelDefinition != null ? this.channelDefinition.agna(channel + 1) : channel;

  public PngReaderJp2.ColourSpace GetColourSpace() => this.colorSpec.GetColorSpace();

  public int GetBitDepth(int component) => this.palette != null ? this.palette.GetBitDepth(component) : 0;

  public int GetPaletteValue(int component, int index) => this.palette != null ? this.palette.GetValue(component, index) : 0;

  /// <summary>
  /// With a palette, the answer comes from the palette's IsSigned; otherwise it comes from the
  /// codestream reader.
  /// </summary>
  public bool IsChannelEnabled(int component) => this.palette != null ? this.palette.IsSigned(component) : this.CodestreamSource.aivw(component);

  public override string ToString()
  {
    StringBuilder stringBuilder = new StringBuilder(ResourceStrings.ResolveString(1898382039)).Append(this.colorSpec?.GetMethodText()).Append(this.HasPalette() ? ResourceStrings.ResolveString(1898382077) : ResourceStrings.ResolveString(1898437289)).Append(this.colorSpec != null && this.GetColourMethod() == PngReaderJp2.ColourSpecMethod.ENUMERATED ? this.colorSpec.GetColorSpaceText() : string.Empty);
    if (this.header != null)
      stringBuilder.Append(PngReaderJp2.LineBreak).Append(PngReaderJp2.IndentLines(ResourceStrings.ResolveString(1898382053), this.header.ToString()));
    if (this.channelDefinition != null)
      stringBuilder.Append(PngReaderJp2.LineBreak).Append(PngReaderJp2.IndentLines(ResourceStrings.ResolveString(1898382053), this.channelDefinition.ToString()));
    if (this.colorSpec != null)
      stringBuilder.Append(PngReaderJp2.LineBreak).Append(PngReaderJp2.IndentLines(ResourceStrings.ResolveString(1898382053), this.colorSpec.ToString()));
    if (this.palette != null)
      stringBuilder.Append(PngReaderJp2.LineBreak).Append(PngReaderJp2.IndentLines(ResourceStrings.ResolveString(1898382053), this.palette.ToString()));
    if (this.componentMapping != null)
      stringBuilder.Append(PngReaderJp2.LineBreak).Append(PngReaderJp2.IndentLines(ResourceStrings.ResolveString(1898382053), this.componentMapping.ToString()));
    return stringBuilder.Append(']').ToString();
  }

  public bool HasColourMetadata()
  {
    string str;
    // True only when the metadata holds the key and its upper-cased value equals the expected
    // text.
    return this.Metadata.TryGetValue(ResourceStrings.ResolveString(1898382104), out str) && str.ToUpper().Equals(ResourceStrings.ResolveString(1898382087));
  }

  public enum ColourSpace
  {
    sRGB,
    GreyScale,
    sYCC,
    esRGB,
    Illegal,
    Unknown,
  }

  public enum ColourSpecMethod
  {
    ICC_PROFILED,
    ENUMERATED,
  }
}
