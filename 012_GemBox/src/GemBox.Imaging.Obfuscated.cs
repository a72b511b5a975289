/*
 * Holds several internal classes that share no state with one another. HeadTable reads and writes
 * a fixed-order binary table record, and its version number decides which trailing field groups
 * exist. EncoderFactory hands its settings to frame encoders, and ChromaticAdaptation remaps XYZ
 * colors through a white point and a black point. TextSource2 serves slices of formatting runs
 * through a cached cursor, and FontFallback routes font lookups to one lazily built catalog.
 * YCbCrConverter mixes three channels into three outputs, and MetadataTableWriter parses width and
 * height pairs for selected tiles and components.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
/// <summary>
/// ReadFields and WriteFields walk the fields in the same order, so a field added to one method
/// must go into the other at the same position. The base block is 68 bytes, and each version gate
/// adds bytes in turn: 78, 86, 96 and 100.
/// </summary>
internal sealed class HeadTable : FontTable
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private bool missingTail;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal ushort version;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal short level0Offset;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal ushort level0Flags;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal ushort level0Count;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal ushort level0Mode;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal short level1Offset;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal short level1Scale;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal short level1Limit;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal short level1Bias;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal short level2Offset;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal short level2Scale;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal short level2Limit;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal short level2Bias;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal short level3Offset;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal short level3Scale;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal short level3Limit;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private ushort classBytes;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private uint classBits1;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private uint classBits2;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private uint rangeBits1;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private uint rangeBits2;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private uint rangeBits3;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private uint rangeBits4;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private uint vendorTag;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal ushort flags;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private ushort firstCode;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private ushort lastCode;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal short tailOffset;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal short tailScale;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal short tailLimit;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal ushort tailMode;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal ushort tailFlags;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private uint codePageBits1;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private uint codePageBits2;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal short extOffset;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
internal short extScale;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private ushort extDefault;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private ushort extBreak;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private ushort extContext;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private ushort extLower;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private ushort extUpper;
public HeadTable()
{
}
/// <summary>
/// Maps a byte key to a bit index across the 64 bits of codePageBits1 and codePageBits2. Indices
/// 0–31 address the first word and 32–63 the second, so 49 means bit 17 of codePageBits2.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private static readonly Dictionary<byte, int> charsetBits = new Dictionary<byte, int> { { 0x4D, 29 }, { 0xA2, 4 }, { 0xDE, 16 }, { 0xA3, 8 }, { 0x00, 0 }, { 0x02, 31 }, { 0xCC, 49 }, { 0xBA, 7 }, { 0xB1, 5 }, { 0xA1, 3 }, { 0xB2, 6 }, { 0xFF, 30 }, { 0xEE, 1 }, { 0x86, 18 }, { 0x88, 20 }, { 0x82, 21 }, { 0x81, 19 }, { 0x80, 17 } };
internal static FontTable Create()
{
return new HeadTable();
}
[SpecialName]
public override uint TypeId()
{
return 1330851634;
}
[SpecialName]
protected override bool IsSerializable()
{
return true;
}
public FontClassification GetIdentifier()
{
// Splits classBytes and the two 32-bit words into ten bytes, most significant byte first. For
// example, classBytes 0x0205 gives 0x02 and then 0x05.
return new FontClassification((byte)(classBytes >> 8), (byte)classBytes, (byte)(classBits1 >> 24), (byte)(classBits1 >> 16), (byte)(classBits1 >> 8), (byte)classBits1, (byte)(classBits2 >> 24), (byte)(classBits2 >> 16), (byte)(classBits2 >> 8), (byte)classBits2);
}
/// <summary>
/// Returns the key of the last visited entry whose bit is set in either code-page word, or 0 when
/// no mapped bit is set.
/// </summary>
public byte FindCodeByBits()
{
byte code = 0;
foreach (KeyValuePair<byte, int> entry in charsetBits)
{
if (entry.Value < 32)
{
if (((codePageBits1 >> entry.Value) & 0x1) != 0)
{
code = entry.Key;
}
}
else
{
// Shifts by the index minus 32 because the second word holds bits 32–63.
if (((codePageBits2 >> (entry.Value - 32)) & 0x1) != 0)
{
code = entry.Key;
}
}
}
return code;
}
public bool IsFlagSet()
{
return (flags & 0x80) != 0;
}
public void SetFlag(bool value)
{
if (value)
{
flags = (ushort)(flags | 0x80);
}
else
{
flags = (ushort)(flags & ~0x80);
}
}
public bool? GetBit31()
{
// The code-page words are only read for version 1 and above, so version 0 reports no value instead
// of a stale zero.
if (version <= 0)
return null;
return (codePageBits1 & 0x80000000) != 0;
}
internal void SetBit31(bool? value)
{
if (value == null)
{
throw new ArgumentNullException();
}
else
{
// Setting the bit on a version 0 table raises the version to 1 and replaces codePageBits1 with
// only this bit. From then on WriteFields also emits the tail and code-page groups, which brings
// the size to 86 bytes.
if (version <= 0)
{
version = 1;
codePageBits1 = value.GetValueOrDefault() ? 0x80000000u : 0u;
}
else
{
if (value.GetValueOrDefault())
{
codePageBits1 = codePageBits1 | 0x80000000u;
}
else
{
// Clears only bit 31 and keeps bits 0–30.
codePageBits1 = codePageBits1 & 0x7FFFFFFFu;
}
}
}
}
public bool? GetMaskedFlags()
{
if (version <= 0)
return null;
// True when any of bits 17–20 is set, because 0x1E0000 covers those four bits.
return (codePageBits1 & 0x1E0000) != 0;
}
internal void SetMaskedFlags(bool? value)
{
if (value == null)
{
throw new ArgumentNullException();
}
else
{
if (version <= 0)
{
version = 1;
// Same promotion as SetBit31: on a version 0 table, all four masked bits are written as one group
// and every other bit in the word is dropped.
codePageBits1 = value.GetValueOrDefault() ? 0x1E0000u : 0u;
}
else
{
if (value.GetValueOrDefault())
{
codePageBits1 = codePageBits1 | 0x1E0000u;
}
else
{
// 0xFFE1FFFF is the complement of 0x1E0000, so this clears bits 17–20 and leaves the rest
// untouched.
codePageBits1 = codePageBits1 & 0xFFE1FFFFu;
}
}
}
}
internal override void ReadFields(BinaryCursor reader, uint length)
{
version = reader.ReadUInt16();
level0Offset = reader.ReadInt16();
level0Flags = reader.ReadUInt16();
level0Count = reader.ReadUInt16();
level0Mode = reader.ReadUInt16();
level1Offset = reader.ReadInt16();
level1Scale = reader.ReadInt16();
level1Limit = reader.ReadInt16();
level1Bias = reader.ReadInt16();
level2Offset = reader.ReadInt16();
level2Scale = reader.ReadInt16();
level2Limit = reader.ReadInt16();
level2Bias = reader.ReadInt16();
level3Offset = reader.ReadInt16();
level3Scale = reader.ReadInt16();
level3Limit = reader.ReadInt16();
classBytes = reader.ReadUInt16();
classBits1 = reader.ReadUInt32();
classBits2 = reader.ReadUInt32();
rangeBits1 = reader.ReadUInt32();
rangeBits2 = reader.ReadUInt32();
rangeBits3 = reader.ReadUInt32();
rangeBits4 = reader.ReadUInt32();
vendorTag = reader.ReadUInt32();
flags = reader.ReadUInt16();
firstCode = reader.ReadUInt16();
lastCode = reader.ReadUInt16();
// Versions 1 and above always carry the tail. A version 0 record carries it only when the cursor
// offset is still below length, so a 68-byte record stops here and sets missingTail.
if (version > 0 || version == 0 && reader.GetOffset() < length)
{
tailOffset = reader.ReadInt16();
tailScale = reader.ReadInt16();
tailLimit = reader.ReadInt16();
tailMode = reader.ReadUInt16();
tailFlags = reader.ReadUInt16();
if (version > 0)
{
codePageBits1 = reader.ReadUInt32();
codePageBits2 = reader.ReadUInt32();
// Versions 2–4 read the five ext fields, while extLower and extUpper follow only from version 5.
if (version > 1)
{
extOffset = reader.ReadInt16();
extScale = reader.ReadInt16();
extDefault = reader.ReadUInt16();
extBreak = reader.ReadUInt16();
extContext = reader.ReadUInt16();
if (version > 4)
{
extLower = reader.ReadUInt16();
extUpper = reader.ReadUInt16();
}
}
}
}
else
{
missingTail = true;
}
}
/// <summary>
/// Grows the writer size one group at a time, following the same gates as ReadFields, and returns
/// the final size. For example, version 2 gives 68 + 10 + 8 + 10 = 96 bytes. The extra output is
/// always null.
/// </summary>
internal override uint WriteFields(ValueAccessor writer, out uint? extra)
{
writer.SetSize(68);
writer.Write(version);
writer.Write(level0Offset);
writer.Write(level0Flags);
writer.Write(level0Count);
writer.Write(level0Mode);
writer.Write(level1Offset);
writer.Write(level1Scale);
writer.Write(level1Limit);
writer.Write(level1Bias);
writer.Write(level2Offset);
writer.Write(level2Scale);
writer.Write(level2Limit);
writer.Write(level2Bias);
writer.Write(level3Offset);
writer.Write(level3Scale);
writer.Write(level3Limit);
writer.Write(classBytes);
writer.Write(classBits1);
writer.Write(classBits2);
writer.Write(rangeBits1);
writer.Write(rangeBits2);
writer.Write(rangeBits3);
writer.Write(rangeBits4);
writer.Write(vendorTag);
writer.Write(flags);
writer.Write(firstCode);
writer.Write(lastCode);
// A version above 0 writes the tail even when missingTail is set, as happens after SetBit31 or
// SetMaskedFlags promotes a short table.
if (version > 0 || !missingTail)
{
writer.SetSize(writer.GetSize() + 10);
writer.Write(tailOffset);
writer.Write(tailScale);
writer.Write(tailLimit);
writer.Write(tailMode);
writer.Write(tailFlags);
if (version > 0)
{
writer.SetSize(writer.GetSize() + 8);
writer.Write(codePageBits1);
writer.Write(codePageBits2);
if (version > 1)
{
writer.SetSize(writer.GetSize() + 10);
writer.Write(extOffset);
writer.Write(extScale);
writer.Write(extDefault);
writer.Write(extBreak);
writer.Write(extContext);
if (version > 4)
{
writer.SetSize(writer.GetSize() + 4);
writer.Write(extLower);
writer.Write(extUpper);
}
}
}
}
extra = null;
return writer.GetSize();
}
/// <summary>
/// Returns a copy of the whole table and does not use the glyph set.
/// </summary>
internal override FontTable CreateDefault(ICollection<ushort> glyphs)
{
return CloneTable();
}
internal override void ResolveReferences(FontTable table, ICollection<ushort> glyphs)
{
}
}
/// <summary>
/// Passes the radius, wrapping flag and lane count it was built with to every frame encoder it
/// creates.
/// </summary>
internal sealed class EncoderFactory : ResamplerBase
{
public EncoderFactory(int radius, bool isWrapping, int lanes) : base(radius, isWrapping, lanes)
{
}
public override IRenderScope<TPixel> CreateFrameEncoder<TPixel>(RenderContext context, BufferDescriptor<TPixel> buffer, Placement placement)
{
return new FrameEncoder<TPixel>(context, GetRadius(), GetIsWrapping(), GetLanes(), buffer, placement);
}
}
/// <summary>
/// Converts a color to the unit white, then stretches it linearly so that the black point's Y maps
/// to 0 and 1 stays at 1. Finally it adapts the result to the base white point.
/// </summary>
internal sealed class ChromaticAdaptation : Transform2
{
private readonly Scalar sourceMatrix;
private readonly double scale;
private readonly Vector3 offset;
private static readonly Vector3 unitVector = new Vector3(1.0, 1.0, 1.0);
/// <summary>
/// Built once and shared by every instance, because it depends only on constants.
/// </summary>
private static readonly Scalar targetMatrix = TransformFactory.CreateAdaptation(unitVector, Transform2.WhitePoint);
public ChromaticAdaptation(Vector3 sourceWhite, Vector3 blackPoint)
{
sourceMatrix = TransformFactory.CreateAdaptation(sourceWhite, unitVector);
Scalar adaptation = TransformFactory.CreateAdaptation(sourceWhite, Transform2.WhitePoint);
// Moves the black point into the same adapted space as the color values, and skips the multiply
// when the matrix is identity.
if (!adaptation.IsIdentity())
{
blackPoint = adaptation * blackPoint;
}
// blackPoint.Y must be below 1, because at exactly 1 the double division yields infinity. With Y =
// 0.2 this gives scale = 1.25 and shift = -0.25, so 0.2 maps to 0 and 1 maps to 1.
scale = 1.0 / (1.0 - blackPoint.Y);
double shift = 1.0 - scale;
offset = new Vector3(shift, shift, shift);
}
public override Vector3 ConvertFromXyz(Vector3 value)
{
if (!sourceMatrix.IsIdentity())
{
value = sourceMatrix * value;
}
// Applies scale * v + (1 - scale) to each component, which is the black-point stretch set up in
// the constructor.
value = (scale * value) + offset;
value = targetMatrix * value;
return base.ConvertFromXyz(value);
}
}
/// <summary>
/// Serves formatting runs, sorted by start index, over one string and looks up inline objects by
/// exact position. currentIndex is kept between calls, so positions near the last lookup are found
/// with few steps.
/// </summary>
internal sealed class TextSource2 : IEnumerable<TextRun2>
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private readonly TextRun2[] runs;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private readonly int[] objectPositions;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private readonly InlineObject[] inlineObjects;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private int currentIndex;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private readonly string text;
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private readonly ParagraphProps properties;
internal TextSource2(string text, ParagraphProps properties, TextRun2[] runs, int[] objectPositions, InlineObject[] inlineObjects)
{
this.text = text;
this.properties = properties;
this.runs = runs;
this.objectPositions = objectPositions;
this.inlineObjects = inlineObjects;
}
public string GetText()
{
return text;
}
public ParagraphProps GetSource()
{
return properties;
}
public int GetSegmentCount()
{
return runs.Length;
}
[IndexerName("Run")]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public TextRun2 this[int index]
{
get
{
return runs[index];
}
}
public TextRun2 GetSegmentAt(int position)
{
TextRun2 run = SeekRun(position);
// When the position falls inside a run, returns a copy that starts at the position and keeps the
// rest of the run. For example, a run at 10 with length 8 asked at 13 gives start 13 and length 5.
if (run.GetStartIndex() != position)
{
return new TextRun2(position, run.GetLength() - (position - run.GetStartIndex()), run.GetFormat(), run.GetStyle(), run.GetSource());
}
else
{
return run;
}
}
public TextRun2 GetSegmentBefore(int position)
{
int previous = position - 1;
if (previous < 0)
return default(TextRun2);
TextRun2 run = SeekRun(previous);
// Cuts the run that holds position - 1 so that it ends at position, using this source as the
// owner. For example, a run at 10 with length 8 asked at 13 gives start 10 and length 3.
int length = position - run.GetStartIndex();
if (run.GetLength() != length)
{
return new TextRun2(run.GetStartIndex(), length, run.GetFormat(), run.GetStyle(), this);
}
else
{
return run;
}
}
public InlineObject FindRunAt(int position)
{
// objectPositions must be sorted ascending and parallel to inlineObjects. Only an exact position
// match returns an object, and a position between two objects returns null.
int index = Array.BinarySearch(objectPositions, position);
if (!(index < 0))
{
return inlineObjects[index];
}
else
{
return null;
}
}
/// <summary>
/// Walks backward while the cached run starts after the position, then forward until the run covers
/// it. Past the last run's end it stops on the last run instead of going out of bounds.
/// </summary>
private TextRun2 SeekRun(int position)
{
TextRun2 run = runs[currentIndex];
while (run.GetStartIndex() > position)
{
run = runs[--currentIndex];
}
while (run.GetStartIndex() + run.GetLength() <= position)
{
if (currentIndex + 1 >= runs.Length)
break;
run = runs[++currentIndex];
}
return run;
}
public bool IsAfterWhitespace(int position)
{
if (position == 0)
{
return false;
}
else
{
return char.IsWhiteSpace(GetText()[position - 1]);
}
}
private static BreakStrength GetBreakBefore(int position)
{
// Always reports BreakPossible whatever the position, and the same holds for GetBreakAfter.
return BreakStrength.BreakPossible;
}
private static BreakStrength GetBreakAfter(int position)
{
return BreakStrength.BreakPossible;
}
private static bool CanBreakStrict(BreakStrength first, BreakStrength second)
{
// When either side is the default strength, a break happens only if the other side is BreakAlways.
// Otherwise the two flag values are combined with OR and compared to 2.
if (first == default(BreakStrength))
{
return second == BreakStrength.BreakAlways;
}
if (second == default(BreakStrength))
{
return first == BreakStrength.BreakAlways;
}
return (int)(first | second) >= 2;
}
private static bool CanBreakLoose(BreakStrength first, BreakStrength second)
{
if (first == default(BreakStrength))
{
return second == BreakStrength.BreakAlways;
}
if (second == default(BreakStrength))
{
return first == BreakStrength.BreakAlways;
}
// Differs from CanBreakStrict only in the threshold of 1, so weaker combined flags still allow a
// break.
return (int)(first | second) >= 1;
}
public GlyphSpan<TextRun2> CreateCursor()
{
// Both enumerator methods cast this span, so it must implement both enumerator interfaces.
return new GlyphSpan<TextRun2>(runs, runs.Length);
}
IEnumerator<TextRun2> IEnumerable<TextRun2>.GetEnumerator()
{
return (IEnumerator<TextRun2>)CreateCursor();
}
System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
{
return (System.Collections.IEnumerator)CreateCursor();
}
}
internal static class FontFallback
{
/// <summary>
/// Lazy builds the catalog on first use with thread-safe initialization, and every method below
/// then shares that one instance.
/// </summary>
private static readonly Lazy<SystemFontCatalog> catalog = new Lazy<SystemFontCatalog>(() => new SystemFontCatalog());
public static INameList GetRegistry()
{
return catalog.Value;
}
public static IEnumerable<FontHandle> GetAllEntries()
{
return GetRegistry().GetEntries();
}
public static FontHandle GetEntry(string name)
{
return catalog.Value.Find(name);
}
public static bool TryGetEntry(string name, out FontHandle font)
{
// Returns false instead of throwing when the name is not found, unlike the Find-based methods.
return((IResourceCollection)GetRegistry()).TryFind(name, out font);
}
public static TextFont GetScaledEntry(string name, float size)
{
return((IResourceCollection)GetRegistry()).Find(name).CreateFont(size);
}
public static TextFont GetScaledEntry(string name, float size, FontStyles2 style)
{
return((IResourceCollection)GetRegistry()).Find(name).CreateFont(size, style);
}
public static IEnumerable<FontHandle> GetEntriesFor(System.Globalization.CultureInfo culture)
{
return GetRegistry().GetAll(culture);
}
public static FontHandle GetEntry(string name, System.Globalization.CultureInfo culture)
{
return((IResourceCollection)GetRegistry()).Find(name, culture);
}
public static bool TryGetEntryFor(string name, System.Globalization.CultureInfo culture, out FontHandle font)
{
return((IResourceCollection)GetRegistry()).TryFind(name, culture, out font);
}
public static TextFont GetScaledEntryFor(string name, System.Globalization.CultureInfo culture, float size)
{
return((IResourceCollection)GetRegistry()).Find(name, culture).CreateFont(size);
}
public static TextFont GetScaledEntryFor(string name, System.Globalization.CultureInfo culture, float size, FontStyles2 style)
{
return((IResourceCollection)GetRegistry()).Find(name, culture).CreateFont(size, style);
}
}
internal sealed class YCbCrConverter : ChannelTransform
{
protected internal YCbCrConverter(ChannelLayout layout, BoxSource box) : base(layout, box)
{
// Runs in the constructor so that a bad layout fails before any conversion. Only 1 or 3 components
// are accepted, and any other count is logged and thrown.
ValidateComponentCount();
}
protected internal static float YToRed = 1;
protected internal static float CbToRed = 0;
protected internal static float CrToRed = 1.402f;
protected internal static float YToGreen = 1;
protected internal static float CbToGreen = -0.34413f;
protected internal static float CrToGreen = -0.71414f;
protected internal static float YToBlue = 1;
protected internal static float CbToBlue = 1.772f;
protected internal static float CrToBlue = 0;
public static ChannelLayout Create(ChannelLayout layout, BoxSource box)
{
return new YCbCrConverter(layout, box);
}
private void ValidateComponentCount()
{
if (componentCount != 1 && componentCount != 3)
{
string message = StringResources.GetString(1104312467) + componentCount.ToString() + StringResources.GetString(1104313600);
Diagnostics2.GetLogger().Log(3, message);
throw new ImageDecodeException(message);
}
}
public override ImageInfo ConvertComponents(ImageInfo info, int component)
{
int dataType = info.GetDataType();
// Each component's four buffers take the current image info, and its input is fetched through the
// layout. Float inputs are fetched only for data type 4.
for (int i = 0; i < componentCount; i++)
{
CopyInfo(intOutputs[i], info);
CopyInfo(floatOutputs[i], info);
CopyInfo(intInputs[i], info);
CopyInfo(floatInputs[i], info);
intInputs[i] = (IntGrid)layout.Transform2(intInputs[i], i);
if (dataType == 4)
{
floatInputs[i] = (FloatRectangle)layout.Transform2(floatInputs[i], i);
}
}
if (dataType == 3)
{
// A single component passes through unchanged. Three components are mixed together, and only the
// requested component's payload goes back in info.
if (componentCount == 1)
{
intOutputs[component] = intInputs[component];
info.Samples = intInputs[component].Samples;
info.Offset = intInputs[component].Offset;
}
else
{
intOutputs = InverseTransform(intInputs);
}
info.IsSigned = intInputs[component].IsSigned;
info.SetPayload(intOutputs[component].GetPayload());
}
if (dataType == 4)
{
if (componentCount == 1)
{
floatOutputs[component] = floatInputs[component];
info.Samples = floatInputs[component].Samples;
info.Offset = floatInputs[component].Offset;
}
else
{
floatOutputs = InverseTransform(floatInputs);
}
info.IsSigned = floatInputs[component].IsSigned;
info.SetPayload(floatOutputs[component].GetPayload());
}
// The mixed output arrays are fresh and start at index 0, so the start is reset to 0 and the
// offset is set to the channel count.
if (componentCount != 1)
{
info.Samples = 0;
info.Offset = info.Channels;
}
return info;
}
public override ImageInfo Convert(ImageInfo info, int component)
{
return ConvertComponents(info, component);
}
private static FloatRectangle[] InverseTransform(FloatRectangle[] components)
{
if (components.Length != 3)
{
throw new ArgumentException(StringResources.GetString(1104312530));
}
int n, i;
FloatRectangle[] result;
float[][] input;
float[][] output;
// Every component is read from its own Samples start for count values, which is the first
// component's tile size times channels.
int count = components[0].TileSize * components[0].Channels;
result = new FloatRectangle[3];
output = new float[3][];
input = new float[3][];
for (i = 0; i < 3; i++)
{
input[i] = components[i].GetValues();
result[i] = new FloatRectangle();
CopyInfo(result[i], components[i]);
result[i].Samples = components[i].Samples;
output[i] = new float[count];
result[i].SetPayload(output[i]);
}
for (n = 0; n < count; n++)
{
// Mixes the three inputs with the static coefficients. For example, inputs 100, 10 and 20 give
// 128.04, 82.2759 and 117.72.
output[0][n] = YToRed * input[0][components[0].Samples + n] + CbToRed * input[1][components[1].Samples + n] + CrToRed * input[2][components[2].Samples + n];
output[1][n] = YToGreen * input[0][components[0].Samples + n] + CbToGreen * input[1][components[1].Samples + n] + CrToGreen * input[2][components[2].Samples + n];
output[2][n] = YToBlue * input[0][components[0].Samples + n] + CbToBlue * input[1][components[1].Samples + n] + CrToBlue * input[2][components[2].Samples + n];
}
return result;
}
private static IntGrid[] InverseTransform(IntGrid[] components)
{
if (components.Length != 3)
{
throw new ArgumentException(StringResources.GetString(1104312530));
}
int n, i;
IntGrid[] result;
int[][] input;
int[][] output;
int count = components[0].TileSize * components[0].Channels;
result = new IntGrid[3];
output = new int[3][];
input = new int[3][];
for (i = 0; i < 3; i++)
{
input[i] = components[i].GetData();
result[i] = new IntGrid();
CopyInfo(result[i], components[i]);
result[i].Samples = components[i].Samples;
output[i] = new int[count];
result[i].SetPayload(output[i]);
}
for (n = 0; n < count; n++)
{
// The int path applies the same mix, and the cast truncates toward zero, so the example above
// gives 128, 82 and 117.
output[0][n] = (int)(YToRed * input[0][components[0].Samples + n] + CbToRed * input[1][components[1].Samples + n] + CrToRed * input[2][components[2].Samples + n]);
output[1][n] = (int)(YToGreen * input[0][components[0].Samples + n] + CbToGreen * input[1][components[1].Samples + n] + CrToGreen * input[2][components[2].Samples + n]);
output[2][n] = (int)(YToBlue * input[0][components[0].Samples + n] + CbToBlue * input[1][components[1].Samples + n] + CrToBlue * input[2][components[2].Samples + n]);
}
return result;
}
public override string ToString()
{
int i;
// Builds a multi-line description from the component count and each component's width and height
// taken from the layout.
System.Text.StringBuilder header = new System.Text.StringBuilder(StringResources.GetString(1104313461)).Append(System.Convert.ToString(componentCount));
System.Text.StringBuilder details = new System.Text.StringBuilder();
for (i = 0; i < componentCount; i++)
{
details.Append(StringResources.GetString(1104307869)).Append(StringResources.GetString(1104313667)).Append(System.Convert.ToString(i)).Append(StringResources.GetString(1104313714)).Append(layout.GetComponentWidth(i)).Append(StringResources.GetString(1104334798)).Append(layout.GetComponentHeight(i)).Append(')').Append(lineSeparator);
}
System.Text.StringBuilder result = new System.Text.StringBuilder(StringResources.GetString(1104312567));
result.Append(header).Append(lineSeparator);
result.Append(details).Append(StringResources.GetString(1104307869));
return result.Append(']').ToString();
}
}
/// <summary>
/// Parses an option string into width and height pairs and stores them as the default or for
/// selected tiles and components. While doing so it tracks the largest width and height stored.
/// </summary>
internal sealed class MetadataTableWriter : RangeBase
{
private const byte ModeDefault = 0;
private const byte ModeComponent = 1;
private const byte ModeTile = 2;
private const byte ModeTileComponent = 3;
private int maxWidth;
private int maxHeight;
public MetadataTableWriter(int tiles, int components, byte specType) : base(tiles, components, specType)
{
}
public MetadataTableWriter(int tiles, int components, byte specType, OptionMap options) : base(tiles, components, specType)
{
int[] dim;
int i, j;
string token;
byte mode;
bool[] tileFlags;
bool[] componentFlags;
FileSystemHelper.HeaderTokenizer tokenizer;
bool first = true;
tokenizer = new FileSystemHelper.HeaderTokenizer(options.GetParameter(StringResources.GetString(1104402397)));
mode = 0;
tileFlags = null;
componentFlags = null;
token = null;
while (tokenizer.HasMoreTokens())
{
// A t token or a c token selects tiles or components for the pairs that follow. When the other
// kind of token came just before, the mode becomes tile-and-component.
token = tokenizer.NextToken();
switch (token[0])
{
case 't':
tileFlags = ParseIndices(token, tileTotal);
if (mode == ModeComponent)
{
mode = ModeTileComponent;
}
else
{
mode = ModeTile;
}
break;
case 'c':
componentFlags = ParseIndices(token, componentTotal);
if (mode == ModeTile)
{
mode = ModeTileComponent;
}
else
{
mode = ModeComponent;
}
break;
default:
if (!char.IsDigit(token[0]))
throw new ArgumentException(StringResources.GetString(1104290655) + token);
// A numeric token starts a pair, and the next token must be the second value. Each value must lie
// between DefaultStride and BufferLimit and be a power of two, and their product must not exceed
// ChunkSize.
dim = new int[2];
try
{
dim[0] = int.Parse(token);
if (dim[0] > BitConstants.BufferLimit)
{
throw new ArgumentException(StringResources.GetString(1104402371) + BitConstants.BufferLimit.ToString());
}
else if (dim[0] < BitConstants.DefaultStride)
{
throw new ArgumentException(StringResources.GetString(1104402187) + BitConstants.DefaultStride.ToString());
}
else
{
// Rebuilds the largest power of two not above the value. For example, 48 gives 32, which differs
// from 48, so 48 is rejected while 64 passes.
if (dim[0] != (1 << BitMath.FloorLog2(dim[0]))) {
throw new ArgumentException(StringResources.GetString(1104402294));
}
}
}
catch (FormatException)
{
throw new ArgumentException(StringResources.GetString(1104401597));
}
try
{
token = tokenizer.NextToken();
}
catch (ArgumentOutOfRangeException)
{
throw new ArgumentException(StringResources.GetString(1104401656));
}
try
{
dim[1] = int.Parse(token);
if (dim[1] > BitConstants.BufferLimit)
{
throw new ArgumentException(StringResources.GetString(1104401467) + BitConstants.BufferLimit.ToString());
}
else if (dim[1] < BitConstants.DefaultStride)
{
throw new ArgumentException(StringResources.GetString(1104401506) + BitConstants.DefaultStride.ToString());
}
else
{
if (dim[1] != (1 << BitMath.FloorLog2(dim[1])))
{
throw new ArgumentException(StringResources.GetString(1104401832));
}
}
if (dim[0] * dim[1] > BitConstants.ChunkSize)
{
throw new ArgumentException(StringResources.GetString(1104401686) + BitConstants.ChunkSize.ToString());
}
}
catch (FormatException)
{
throw new ArgumentException(StringResources.GetString(1104401739));
}
if (dim[0] > maxWidth)
{
maxWidth = dim[0];
}
if (dim[1] > maxHeight)
{
maxHeight = dim[1];
}
// The first pair is always stored as the default, whatever mode is active, so later lookups in
// ModeDefault find a value.
if (first)
{
Add(dim);
first = false;
}
// The mode and the selection flags stay in force for later pairs until another t or c token
// changes them.
switch (mode)
{
case ModeDefault:
Add(dim);
break;
case ModeTile:
// Stores the pair for every tile whose flag is set.
for (j = tileFlags.Length - 1; j >= 0; j--)
{
if (tileFlags[j])
{
InsertAt(j, dim);
}
}
break;
case ModeComponent:
for (i = componentFlags.Length - 1; i >= 0; i--)
{
if (componentFlags[i])
{
SetAt(i, dim);
}
}
break;
default:
for (j = tileFlags.Length - 1; j >= 0; j--)
for (i = componentFlags.Length - 1; i >= 0; i--)
{
if (tileFlags[j] && componentFlags[i])
{
SetForTileComponent(j, i, dim);
}
}
break;
}
break;
}
}
}
public int GetMaxWidth()
{
return maxWidth;
}
public int GetMaxHeight()
{
return maxHeight;
}
/// <summary>
/// The mode chooses the lookup. Index 0 holds the first value of the stored pair and GetSecondValue
/// reads index 1. A mode outside 0–3 leaves values null, and the indexing then throws.
/// </summary>
public int GetFirstValue(byte mode, int tile, int component)
{
int[] values = null;
switch (mode)
{
case ModeDefault:
values = (int[])GetDefault();
break;
case ModeComponent:
values = (int[])GetForComponent(component);
break;
case ModeTile:
values = (int[])GetForTile(tile);
break;
case ModeTileComponent:
values = (int[])GetForTileComponent(tile, component);
break;
}
return values[0];
}
public int GetSecondValue(byte mode, int tile, int component)
{
int[] values = null;
switch (mode)
{
case ModeDefault:
values = (int[])GetDefault();
break;
case ModeComponent:
values = (int[])GetForComponent(component);
break;
case ModeTile:
values = (int[])GetForTile(tile);
break;
case ModeTileComponent:
values = (int[])GetForTileComponent(tile, component);
break;
}
return values[1];
}
/// <summary>
/// The four store overrides all fold the stored pair into the maxima, so GetMaxWidth and
/// GetMaxHeight cover every value stored through them.
/// </summary>
public override void Add(object value)
{
base.Add(value);
UpdateMaximums((int[])value);
}
public override void InsertAt(int tile, object value)
{
base.InsertAt(tile, value);
UpdateMaximums((int[])value);
}
public override void SetAt(int component, object value)
{
base.SetAt(component, value);
UpdateMaximums((int[])value);
}
public override void SetForTileComponent(int tile, int component, object value)
{
base.SetForTileComponent(tile, component, value);
UpdateMaximums((int[])value);
}
private void UpdateMaximums(int[] dim)
{
if (dim[0] > maxWidth)
{
maxWidth = dim[0];
}
if (dim[1] > maxHeight)
{
maxHeight = dim[1];
}
}
}
