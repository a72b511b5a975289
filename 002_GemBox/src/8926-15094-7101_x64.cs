/// <summary>
/// Pairs one PdfEncodingEntry with its det items. The array reference is stored and handed back as
/// is, so a change a caller makes through GetItems is seen by every holder of this group.
/// </summary>
internal sealed class ItemGroup
{
private readonly PdfEncodingEntry group;
private readonly det[] items;
public ItemGroup(PdfEncodingEntry group, det[] items)
{
this.group = group;
this.items = items;
}
public PdfEncodingEntry GetGroup()
{
return group;
}
public det[] GetItems()
{
return items;
}
}
internal static class PageContentExtensions
{
/// <summary>
/// Lays the glyph run out into a pooled buffer sized by run.aoox() and computes the bounds of all
/// laid-out glyphs. It passes those bounds to AddSegment before any glyph is drawn. Each glyph's
/// font then draws into the same builder at that glyph's advance, offset and orientation. The
/// builder is reset only after every glyph has been drawn.
/// </summary>
public static void WriteCommands(this IPathBuilder builder, in GlyphRun4 glyphRun, LayoutRequest2 request)
{
ClusterRun run = glyphRun.GetSpan();
PooledBuffer<GlyphRunInfo> buffer = new PooledBuffer<GlyphRunInfo>(run.aoox());
try
{
System.Span<GlyphRunInfo> glyphs = buffer.afdu();
glyphRun.LayoutGlyphs(glyphs, request);
Rect2 bounds = GlyphLayout2.GetLayoutBounds((System.ReadOnlySpan<GlyphRunInfo>)glyphs, request.jzx());
builder.AddSegment(in bounds);
foreach (GlyphRunInfo info in glyphs)
{
ScaledNode font = info.GetFont();
font.Draw(builder, info.GetAdvance(), info.GetGlyphOffset(), info.GetOrientation(), request);
}
// If layout or drawing throws, this reset is skipped, but the finally block below still runs.
builder.Reset();
}
finally
{
// Runs in finally so the pooled storage is handed back even when layout or a font's Draw call
// throws.
buffer.afdv();
}
}
/// <summary>
/// The transform is seeded from the run's context and then given the origin. Nothing is drawn here:
/// the result is whatever CloneWith returns for a new FrameRenderer carrying the clip, transform,
/// run, fill, effect, decorations and options.
/// </summary>
public static IGraphicsBuilder AddPositionedText(this IGraphicsBuilder builder, ClipRegion clip, System.Numerics.Vector2 origin, GlyphRun4 glyphRun, Equatable fill, DecorationEffect effect, TextDecorationRenderer decorations, DrawOptions options)
{
eue transform = new eue(glyphRun.Context.lyl().baaj());
transform.kag(origin);
return builder.CloneWith(new FrameRenderer(clip, transform, in glyphRun, fill, effect, decorations, options));
}
/// <summary>
/// There are two ways to add the image. A matrix that only shifts by whole pixels goes through
/// AppendTextOperator with an integer offset. Any other matrix becomes an ImagePatternBrush, which
/// also carries the filter and profile from the builder's encoder options. For example, M11 = M22 =
/// 1, M12 = M21 = 0 and M31 = 10, M32 = -3 takes the integer path with offset (10, -3). Setting M31
/// = 10.5 sends the same image down the brush path.
/// </summary>
public static IGraphicsBuilder DrawTransformedImage(this IGraphicsBuilder builder, ImageCore image, System.Numerics.Matrix3x2 transform, float opacity, DrawOptions options, IPixelOperation pixelOperation)
{
// Zero or negative opacity adds nothing and returns the incoming builder unchanged.
if (opacity <= 0f)
{
return builder;
}
IntPoint offset;
if (TryGetIntegerTranslation(transform, out offset))
{
return ContentExtensions2.AppendTextOperator(builder, image, offset, opacity, options);
}
EncoderOptions2 encoderOptions = ContentHelpers.aogy(builder);
return builder.CloneWith(new ImagePatternBrush(image, transform, pixelOperation, encoderOptions.GetFilter(), encoderOptions.GetProfile(), opacity, options));
}
/// <summary>
/// Succeeds only when the linear part is the identity and both translation terms lie within 1e-6 of
/// a whole number. On failure, offset keeps its default value.
/// </summary>
private static bool TryGetIntegerTranslation(System.Numerics.Matrix3x2 matrix, out IntPoint offset)
{
offset = default(IntPoint);
// Any scale, rotation or skew beyond the tolerance rules out the integer path.
if (!NearlyEqual(matrix.M11, 1f) || !NearlyEqual(matrix.M22, 1f) || !NearlyZero(matrix.M12) || !NearlyZero(matrix.M21))
{
return false;
}
// MathF.Round rounds halves to even, so 2.5 becomes 2. A half value then fails the closeness check
// below anyway.
int x = (int)System.MathF.Round(matrix.M31);
int y = (int)System.MathF.Round(matrix.M32);
// Example: M31 = 2.4 rounds to 2, and |2.4 − 2| = 0.4 is not below 1e-6, so the method returns
// false.
if (!NearlyEqual(matrix.M31, x) || !NearlyEqual(matrix.M32, y))
{
return false;
}
offset = new IntPoint(x, y);
return true;
}
/// <summary>
/// The tolerance is absolute, not relative to the size of the values.
/// </summary>
private static bool NearlyEqual(float first, float second)
{
return System.MathF.Abs(first - second) < 1e-06f;
}
private static bool NearlyZero(float value)
{
return System.MathF.Abs(value) < 1e-06f;
}
}
/// <summary>
/// A byte-keyed code-to-text map that can sit on top of a parent map. Its entries live in the
/// inherited akty dictionary. The SpecialName override below returns the parent to LookupScope.
/// </summary>
internal sealed class CharacterMap : LookupScope<ByteSegment>
{
private readonly CharacterMap parent;
public CharacterMap(CharacterMap parent, ByteBounds[] ranges, System.Collections.Generic.IDictionary<ByteSegment, ByteSegment> mappings) : base(ranges, mappings)
{
this.parent = parent;
}
public CharacterMap GetParent2()
{
return parent;
}
/// <summary>
/// Returns a lazy enumerable of Unicode-to-glyph pairs. No work is done until it is first
/// enumerated.
/// </summary>
internal System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, int>> EnumeratePairs(CMap codeMap, GlyphIndexList glyphs)
{
return new CharacterMap.PairEnumerable(this, codeMap, glyphs);
}
/// <summary>
/// Returns null when the source is empty. Source pairs run from Unicode to glyph. They are first
/// inverted so that each glyph keeps the smallest Unicode value pointing at it. Each glyph then
/// becomes a two-byte code, and its text is stored as big-endian UTF-16 bytes. For example, if
/// U+0041 and U+0061 both map to glyph 36, glyph 36 maps to U+0041. With no remap entry, its key is
/// {0x00, 0x24} and its value is {0x00, 0x41}.
/// </summary>
internal static CharacterMap Build(CharacterMap2 source, System.Collections.Generic.Dictionary<int, int> codeRemap)
{
int count = source.Count;
if (count == 0)
{
return null;
}
System.Collections.Generic.Dictionary<int, int> unicodeByGlyph = new System.Collections.Generic.Dictionary<int, int>(count);
foreach (System.Collections.Generic.KeyValuePair<int, int> pair in source)
{
int unicode = pair.Key;
int glyph = pair.Value;
int existing;
if (!unicodeByGlyph.TryGetValue(glyph, out existing))
{
unicodeByGlyph.Add(glyph, unicode);
}
else if (unicode < existing)
{
unicodeByGlyph[glyph] = unicode;
}
}
CharacterMap map = new CharacterMap(null, ColorStopDefaults.GetQuadStops(), new System.Collections.Generic.Dictionary<ByteSegment, ByteSegment>(count));
BufferWriter writer = new BufferWriter(4 * count);
ValueList<char> chars = new ValueList<char>();
foreach (System.Collections.Generic.KeyValuePair<int, int> entry in unicodeByGlyph)
{
int glyph = entry.Key;
int unicode = entry.Value;
int code;
// Both a null remap and a glyph missing from it fall back to the glyph id as the code.
if (codeRemap == null)
{
code = glyph;
}
else if (!codeRemap.TryGetValue(glyph, out code))
{
code = glyph;
}
// Code 0x1234 yields the bytes 0x12 and 0x34.
byte highByte = (byte)(code >> 8);
byte lowByte = (byte)code;
Slice2<char> text;
// A BMP code point takes one char. Other code points are split into a surrogate pair, for example
// U+1F600 into D83D and DE00. The slice always starts at index 0 of the shared list.
if (Utf16Converter.IsBmpCodePoint(unicode))
{
chars.bbqf((char)unicode);
text = new Slice2<char>(chars, 0, 1);
}
else
{
char high, low;
Utf16Converter.SplitSurrogatePair(unicode, out high, out low);
chars.bbqf(high);
chars.bbqf(low);
text = new Slice2<char>(chars, 0, 2);
}
map.AddMapping(highByte, lowByte, text, writer);
chars.bbqk();
}
return map;
}
[System.Runtime.CompilerServices.SpecialName]
protected override LookupScope<ByteSegment> __ndba29c0dad8565be4428c281()
{
return GetParent2();
}
/// <summary>
/// One-byte-key variant that writes nothing when the text is empty. Each char becomes two
/// big-endian bytes, so code 0x20 with "A" gives key {0x20} and value {0x00, 0x41}. The key bytes
/// are written and taken before the value bytes, because both segments come from the one writer.
/// </summary>
internal void AddMapping(byte code, Slice2<char> text, BufferWriter writer)
{
if (text.Count > 0)
{
writer.WriteByte(code);
ByteSegment key = writer.TakeSegment().beir();
for (int index = 0, length = text.Count; index < length; index++)
{
char character = text[index];
writer.WriteByte((byte)(character >> 8));
writer.WriteByte((byte)character);
}
ByteSegment value = writer.TakeSegment().beir();
akty.Add(key, value);
}
}
/// <summary>
/// Two-byte-key variant. Unlike the one-byte overload, it writes an entry even for empty text,
/// which gives an empty value. It uses Add, whereas SetMapping assigns through the indexer.
/// </summary>
internal void AddMapping(byte highByte, byte lowByte, Slice2<char> text, BufferWriter writer)
{
writer.WriteByte(highByte);
writer.WriteByte(lowByte);
ByteSegment key = writer.TakeSegment().beir();
for (int index = 0, length = text.Count; index < length; index++)
{
char character = text[index];
writer.WriteByte((byte)(character >> 8));
writer.WriteByte((byte)character);
}
ByteSegment value = writer.TakeSegment().beir();
akty.Add(key, value);
}
/// <summary>
/// Same encoding as AddMapping, but it assigns through the indexer, so an existing key is replaced.
/// It returns true on every path.
/// </summary>
internal bool SetMapping(byte highByte, byte lowByte, Slice2<char> text, BufferWriter writer)
{
writer.WriteByte(highByte);
writer.WriteByte(lowByte);
ByteSegment key = writer.TakeSegment().beir();
for (int index = 0, length = text.Count; index < length; index++)
{
char character = text[index];
writer.WriteByte((byte)(character >> 8));
writer.WriteByte((byte)character);
}
ByteSegment value = writer.TakeSegment().beir();
akty[key] = value;
return true;
}
/// <summary>
/// A deferred view over a map chain. Equality is by the identity of owner, codeMap and glyphs; the
/// cached mapping plays no part in it.
/// </summary>
private sealed class PairEnumerable : System.IEquatable<CharacterMap.PairEnumerable>, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, int>>, System.Collections.IEnumerable
{
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly CharacterMap owner;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly CMap codeMap;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly GlyphIndexList glyphs;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private System.Collections.Generic.Dictionary<int, int> mapping;
public PairEnumerable(CharacterMap owner, CMap codeMap, GlyphIndexList glyphs)
{
this.owner = owner;
this.codeMap = codeMap;
// A null glyph list is replaced by GlyphIndexList.Identity.
this.glyphs = glyphs ?? GlyphIndexList.Identity;
}
private System.Collections.Generic.Dictionary<int, int> GetMapping()
{
// Built on first enumeration and then reused, so map changes made after that are not reflected.
return mapping ?? (mapping = BuildMapping());
}
/// <summary>
/// Walks from the owner up through its parents and decodes each value into one Unicode scalar. Two
/// bytes are read big-endian ({0x00, 0x41} gives 0x41), and one byte is taken as is. Four bytes are
/// read as a surrogate pair ({0xD8, 0x3D, 0xDE, 0x00} gives U+1F600). The code is then turned into
/// an index through codeMap, and the index into a glyph through glyphs. Any failed step drops the
/// entry.
/// </summary>
private System.Collections.Generic.Dictionary<int, int> BuildMapping()
{
int unicode;
System.Text.StringBuilder builder = null;
System.Collections.Generic.Dictionary<int, int> result = new System.Collections.Generic.Dictionary<int, int>();
System.Collections.Generic.HashSet<ByteSegment> seen = new System.Collections.Generic.HashSet<ByteSegment>();
for (CharacterMap map = owner; map != null; map = map.GetParent2())
{
foreach (System.Collections.Generic.KeyValuePair<ByteSegment, ByteSegment> entry in map.akty)
{
ByteSegment code = entry.Key;
// seen.Add returns false for a code already met in a closer map, so the nearest map's entry
// overrides its parents.
if (seen.Add(code))
{
ByteSegment value = entry.Value;
switch (value.jgb())
{
case 2:
unicode = value[0] << 8 | value[1];
break;
case 1:
unicode = value[0];
break;
case 4:
// The StringBuilder is created only for four-byte values and is emptied after each one.
if (builder == null)
{
builder = new System.Text.StringBuilder();
}
UnicodeBigEndianEncoding.AppendDecodedSegment(builder, value);
char high = builder[0];
char low = builder[1];
if (char.IsHighSurrogate(high) && char.IsLowSurrogate(low))
{
unicode = char.ConvertToUtf32(high, low);
}
else
{
// Four bytes that do not form a surrogate pair, and values of any other length, give -1 and are
// skipped.
unicode = -1;
}
builder.Length = 0;
break;
default:
unicode = -1;
break;
}
int index, glyph;
// When several codes decode to the same Unicode value, the first one enumerated wins.
if (unicode >= 0 && !result.ContainsKey(unicode) && codeMap.TryGetIndex(code, out index) && glyphs.TryGetGlyph(index, out glyph))
{
result.Add(unicode, glyph);
}
}
}
}
return result;
}
public bool Equals(CharacterMap.PairEnumerable other)
{
return other != null && ReferenceEquals(owner, other.owner) && ReferenceEquals(codeMap, other.codeMap) && ReferenceEquals(glyphs, other.glyphs);
}
public override bool Equals(object obj)
{
return Equals(obj as CharacterMap.PairEnumerable);
}
public override int GetHashCode()
{
return System.HashCode.Combine(owner, codeMap, glyphs);
}
public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<int, int>> GetEnumerator()
{
return GetMapping().GetEnumerator();
}
System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
{
return GetEnumerator();
}
}
}
/// <summary>
/// An immutable four-part value. Equality and hashing cover all four parts, and ToString picks one
/// of two prefixes depending on whether the kind is the default.
/// </summary>
internal readonly struct FourPartValue : System.IEquatable<FourPartValue>, System.IFormattable
{
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly CoordinateMode kind;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly Coordinate first;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly Coordinate second;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly Point2 third;
public FourPartValue(CoordinateMode kind, Coordinate first, Coordinate second, Point2 third)
{
this.kind = kind;
this.first = first;
this.second = second;
this.third = third;
}
public CoordinateMode GetKind()
{
return kind;
}
public Coordinate GetFirst()
{
return first;
}
public Coordinate GetSecond()
{
return second;
}
public Point2 GetThird()
{
return third;
}
public override int GetHashCode()
{
return System.HashCode.Combine((int)GetKind(), GetFirst().GetHashCode(), GetSecond().GetHashCode(), GetThird().GetHashCode());
}
public bool Equals(FourPartValue other)
{
return GetKind() == other.GetKind() && GetFirst().Equals(other.GetFirst()) && GetSecond().Equals(other.GetSecond()) && GetThird().Equals(other.GetThird());
}
public override bool Equals(object obj)
{
return obj is FourPartValue other && Equals(other);
}
public override string ToString()
{
return ToString(null, null);
}
public string ToString(string format, System.IFormatProvider provider)
{
// The prefix is chosen by comparing the kind with default(CoordinateMode). Each part is then
// formatted with the same format and provider.
return string.Format(provider, (GetKind() == default(CoordinateMode) ? ResourceStrings.ResolveString(1898172003) : ResourceStrings.ResolveString(1898171970)) + ResourceStrings.ResolveString(1898172034), GetFirst().ToString(format, provider), GetSecond().ToString(format, provider), GetThird().ToString(format, provider));
}
public static bool operator ==(FourPartValue left, FourPartValue right)
{
return left.Equals(right);
}
public static bool operator !=(FourPartValue left, FourPartValue right)
{
return !(left == right);
}
}
/// <summary>
/// Read takes four bytes and keeps the first three as the colour channels, with alpha fixed at 255
/// and the fourth byte ignored. Write emits the same three channels followed by a zero byte. A
/// round trip therefore keeps the colour but drops any alpha and the original fourth byte.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_SETTEXTCOLOR, Size = 5u)]
internal sealed class SetTextColorRecord : WmfRecord2
{
private Brush4 color;
public SetTextColorRecord()
{
}
public Brush4 GetColor()
{
return color;
}
public void SetColor(Brush4 value)
{
color = value;
}
public override void Read(System.IO.BinaryReader reader)
{
byte[] bytes = reader.ReadBytes(4);
SetColor(new Brush4((byte)255, bytes[0], bytes[1], bytes[2]));
}
public override void Write(System.IO.BinaryWriter writer)
{
base.Write(writer);
byte alpha, red, green, blue;
GetColor().jev(out alpha, out red, out green, out blue);
writer.Write(red);
writer.Write(green);
writer.Write(blue);
writer.Write((byte)0);
}
protected override void AppendDescription(System.Text.StringBuilder builder)
{
base.AppendDescription(builder);
builder.AppendLine(ResourceStrings.ResolveString(1898316453) + GetColor().ToString());
}
/// <summary>
/// The record's colour is applied through SetStrokePaint.
/// </summary>
public override void __nea8dcac322bcebc51ac1b747(DrawingContext2 context)
{
context.SetStrokePaint(GetColor());
}
}
/// <summary>
/// Describes a text-positioning operator with two numeric operands. GetObject checks that both
/// operands are numbers, and the execute method then casts both to PdfNumber.
/// </summary>
internal sealed class TextMoveOperator : IDocumentSource2
{
public TextMoveOperator()
{
}
[System.Runtime.CompilerServices.SpecialName]
public PdfOperator GetMetadata()
{
return PdfOperator.MoveTextPosition;
}
[System.Runtime.CompilerServices.SpecialName]
public CompatibilityLevel GetColorSpace()
{
return CompatibilityLevel.TextPositioning;
}
[System.Runtime.CompilerServices.SpecialName]
public int GetObjectCount()
{
return 257;
}
public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer)
{
// The casts rely on the operands having passed the two-number check in GetObject.
writer.MoveTextPosition(((GemBox.Pdf.Objects.PdfNumber)(object)operands[0]).Value, ((GemBox.Pdf.Objects.PdfNumber)(object)operands[1]).Value);
}
public NamedReference GetObject(PdfOperandList operands)
{
return OperatorDispatch.ValidateOperands(this, operands, GemBox.Pdf.Objects.PdfBasicObjectType.Number, GemBox.Pdf.Objects.PdfBasicObjectType.Number);
}
}
/// <summary>
/// Describes the line-join operator with a single operand. It is checked by ValidateNumberOperand
/// and read as a PdfInteger.
/// </summary>
internal sealed class GraphicsStateOperator2 : IDocumentSource2
{
public GraphicsStateOperator2()
{
}
[System.Runtime.CompilerServices.SpecialName]
public PdfOperator GetMetadata()
{
return PdfOperator.SetLineJoin;
}
[System.Runtime.CompilerServices.SpecialName]
public CompatibilityLevel GetColorSpace()
{
return CompatibilityLevel.GeneralGraphicsState;
}
[System.Runtime.CompilerServices.SpecialName]
public int GetObjectCount()
{
return 135;
}
public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer)
{
writer.SetLineJoin(((GemBox.Pdf.Objects.PdfInteger)(object)operands[0]).Value);
}
public NamedReference GetObject(PdfOperandList operands)
{
return OperatorDispatch.ValidateNumberOperand(this, operands);
}
}
/// <summary>
/// Holds one typed value behind both a generic and an object-based accessor.
/// </summary>
internal abstract class TypedValue<T0> : BaseValue, IValueContainer<T0>, Cloneable, CloneableBase2<Cloneable>
{
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private T0 value;
protected abstract string GetDisplayName();
protected TypedValue(UShortValue<T0> type) : base((EnumType)type)
{
}
protected TypedValue(TagKind kind) : base(kind)
{
}
internal TypedValue(BaseValue other) : base(other)
{
}
[System.Runtime.CompilerServices.SpecialName]
public T0 GetValue()
{
return value;
}
[System.Runtime.CompilerServices.SpecialName]
public void SetValue(T0 newValue)
{
value = newValue;
}
public override object GetValueObject()
{
return GetValue();
}
/// <summary>
/// A null argument stores default(T0), which is zero for numeric types. A non-null value is
/// accepted only if its runtime type is exactly T0, so a boxed int given to a
/// TypedValue&lt;long&gt; returns false and leaves the value unchanged.
/// </summary>
public override bool TrySetValue(object newValue)
{
if (newValue == null)
{
SetValue(default(T0));
return true;
}
if (newValue.GetType() == typeof(T0))
{
SetValue((T0)newValue);
return true;
}
return false;
}
public override string ToString()
{
// For a non-nullable value type this test is always false, so such values never return null here.
if (GetValue() == null)
{
return null;
}
// The name comes from EnumNameAttribute for the stored value; when that yields null,
// GetDisplayName is used instead.
return EnumNameAttribute.GetNameFor(__n61057d721ddac5909dc123e9(), GetValue()) ?? GetDisplayName();
}
}
/// <summary>
/// A chromaticity element built either from a named standard, using that standard's preset rows, or
/// from explicit rows paired with the default standard. The rows array is kept by reference.
/// </summary>
internal sealed class RgbChromaticity : ElementBase, System.IEquatable<RgbChromaticity>
{
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly dlr standard;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly double[][] coordinates;
public RgbChromaticity(dlr standard) : this(standard, GetDefaultCoordinates(standard), CurveKind.Unknown)
{
}
public RgbChromaticity(double[][] coordinates) : this(default(dlr), coordinates, CurveKind.Unknown)
{
}
public RgbChromaticity(dlr standard, CurveKind curveKind) : this(standard, GetDefaultCoordinates(standard), curveKind)
{
}
public RgbChromaticity(double[][] coordinates, CurveKind curveKind) : this(default(dlr), coordinates, curveKind)
{
}
private RgbChromaticity(dlr standard, double[][] coordinates, CurveKind curveKind) : base(IccTagType.Chromaticity, curveKind)
{
// The array must be non-null and its row count is checked against 1 and 15. Every row must be
// non-null and as long as the first row.
Guard2.RequireNotNull(coordinates, ResourceStrings.ResolveString(1898411731));
Guard2.RequireInRange(coordinates.Length, 1, 15, ResourceStrings.ResolveString(1898411731));
this.standard = standard;
this.coordinates = coordinates;
int expectedLength = coordinates[0].Length;
Guard2.RequireFalse(System.Linq.Enumerable.Any(coordinates, row => row == null || row.Length != expectedLength), ResourceStrings.ResolveString(1898411731), ResourceStrings.ResolveString(1898411775));
}
public int GetComponentCount()
{
return GetCoordinates().Length;
}
public dlr GetStandard()
{
return standard;
}
public double[][] GetCoordinates()
{
return coordinates;
}
public override bool Equals(ElementBase other)
{
RgbChromaticity chromaticity = other as RgbChromaticity;
return chromaticity != null && Equals(chromaticity);
}
public bool Equals(RgbChromaticity other)
{
if (other == null)
{
return false;
}
if (ReferenceEquals(this, other))
{
return true;
}
// The base element data is compared first, then the standard, then the coordinate rows.
return base.Equals((ElementBase)other) && GetStandard() == other.GetStandard() && CoordinatesEqual(other);
}
public override bool Equals(object obj)
{
RgbChromaticity chromaticity = obj as RgbChromaticity;
return chromaticity != null && Equals(chromaticity);
}
public override int GetHashCode()
{
// Only the row count is hashed, not the values, which stays consistent with Equals.
return System.HashCode.Combine(ihc(), GetStandard(), GetCoordinates().Length);
}
/// <summary>
/// Each supported standard yields three two-element rows. Any other standard throws
/// ArgumentException.
/// </summary>
private static double[][] GetDefaultCoordinates(dlr standard)
{
switch (standard)
{
case dlr.EbuTech3213E:
return new double[][] { new double[] { 0.64, 0.33 }, new double[] { 0.29, 0.6 }, new double[] { 0.15, 0.06 } };
case dlr.ItuRBt709_2:
return new double[][] { new double[] { 0.64, 0.33 }, new double[] { 0.3, 0.6 }, new double[] { 0.15, 0.06 } };
case dlr.P22:
return new double[][] { new double[] { 0.625, 0.34 }, new double[] { 0.28, 0.605 }, new double[] { 0.155, 0.07 } };
case dlr.SmpteRp145:
return new double[][] { new double[] { 0.63, 0.34 }, new double[] { 0.31, 0.595 }, new double[] { 0.155, 0.07 } };
default:
throw new System.ArgumentException(ResourceStrings.ResolveString(1898411831));
}
}
/// <summary>
/// Compares the rows one by one with exact double equality, so 0.64 and 0.6400001 count as
/// different. SequenceEqual also fails when two rows differ in length.
/// </summary>
private bool CoordinatesEqual(RgbChromaticity other)
{
if (GetCoordinates().Length != other.GetCoordinates().Length)
{
return false;
}
for (int index = 0; index < GetCoordinates().Length; index++)
{
if (!System.MemoryExtensions.SequenceEqual(System.MemoryExtensions.AsSpan(GetCoordinates()[index]), new System.ReadOnlySpan<double>(other.GetCoordinates()[index])))
{
return false;
}
}
return true;
}
}
/// <summary>
/// Describes the even-odd fill-and-stroke operator. It takes no operands, so validation passes no
/// operand types.
/// </summary>
internal sealed class FillStrokeEvenOddOperator : IDocumentSource2
{
public FillStrokeEvenOddOperator()
{
}
[System.Runtime.CompilerServices.SpecialName]
public PdfOperator GetMetadata()
{
return PdfOperator.B_star;
}
[System.Runtime.CompilerServices.SpecialName]
public CompatibilityLevel GetColorSpace()
{
return CompatibilityLevel.PathPainting;
}
[System.Runtime.CompilerServices.SpecialName]
public int GetObjectCount()
{
return 143;
}
public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer)
{
writer.FillEvenOddAndStroke();
}
public NamedReference GetObject(PdfOperandList operands)
{
return OperatorDispatch.ValidateOperands(this, operands);
}
}
