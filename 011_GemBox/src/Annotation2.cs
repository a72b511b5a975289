/*
 * Annotation2 wraps one PdfDictionary, held in bafp, and exposes typed getters and setters for its
 * entries, each addressed by a VersionedName key built once in the static constructor. Getters
 * read the entry with biky and return null when it is absent or of another PDF type. Setters
 * convert the CLR value to a PDF value and store it with bikz, passing null when the argument is
 * null. The constructor links the dictionary back to its wrapper through cfcv, so GetOrCreate and
 * ApplyTo can reuse an existing wrapper instead of building a second one. Ten of the keys form the
 * KnownKeys set, which HasAnyKey tests and WithoutKnownKeys filters out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal sealed partial class Annotation2 : ViewNodeBase {

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName LineWidthKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName FirstColorKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName SecondColorKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName MiterLimitKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName DashArrayKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName DestinationKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName IsVisibleKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName IsLockedKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName StrokeCapKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName ClipPathKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName ResourceDictKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName ContentKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName AppearanceDictKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName NormalAppearanceKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName RollOverAppearanceKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName DownAppearanceKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName AlternateAppearanceKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName HorizontalScaleKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName VerticalScaleKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName IsHiddenKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName BorderStyleKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName HighlightAppearanceKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName LeftMarginKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName TopMarginKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName IsReadOnlyKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName IsRequiredKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName FieldNameKey;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly VersionedName RectangleKey;
/// <summary>
/// Keyed by each key's GetName(), so a lookup by raw entry name tells whether that entry is one of
/// the ten known keys.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private static readonly Dictionary<BinarySequence, VersionedName> KnownKeys;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static readonly BinarySequence NormalIntent;

/// <summary>
/// Builds every key descriptor before KnownKeys, which reads ten of them, and registers the factory
/// last, once all the static fields it may need are set.
/// </summary>
static Annotation2() {
LineWidthKey = new VersionedName(StringTable.bvwc(-1061095877), dk.Number, 136, gwz.PDF_1_3, aoi.Optional, null);
FirstColorKey = new VersionedName(StringTable.bvwc(-1061095924), dk.Number, 136, gwz.PDF_1_3, aoi.Optional, null);
SecondColorKey = new VersionedName(StringTable.bvwc(-1061095931), dk.Number, 136, gwz.PDF_1_3, aoi.Optional, null);
MiterLimitKey = new VersionedName(StringTable.bvwc(-1060661832), dk.Number, 136, gwz.PDF_1_3, aoi.Optional, null);
DashArrayKey = new VersionedName(StringTable.bvwc(-1060730258), dk.Array, 136, gwz.PDF_1_3, aoi.Optional, null);
DestinationKey = new VersionedName(StringTable.bvwc(-1060961423), dk.Name, 136, gwz.PDF_1_3, aoi.Optional, null);
IsVisibleKey = new VersionedName(StringTable.bvwc(-1061095906), dk.Boolean, 137, gwz.PDF_1_0, aoi.Optional, null);
IsLockedKey = new VersionedName(StringTable.bvwc(-1061095913), dk.Boolean, 137, gwz.PDF_1_3, aoi.Optional, null);
StrokeCapKey = new VersionedName(StringTable.bvwc(-1061095832), dk.Number, 137, gwz.PDF_1_3, aoi.Optional, null);
ClipPathKey = new VersionedName(StringTable.bvwc(-1060726999), dk.Array, 137, gwz.PDF_1_3, aoi.Optional, null);
ResourceDictKey = new VersionedName(StringTable.bvwc(-1060961515), dk.Stream, 137, gwz.PDF_1_0, aoi.Optional, null);
ContentKey = new VersionedName(StringTable.bvwc(-1061095838), dk.StreamOrName, 137, gwz.PDF_1_3, aoi.Optional, null);
AppearanceDictKey = new VersionedName(StringTable.bvwc(-1061095820), dk.Stream, 137, gwz.PDF_1_0, aoi.Optional, null);
NormalAppearanceKey = new VersionedName(StringTable.bvwc(-1061095858), dk.StreamOrName, 137, gwz.PDF_1_3, aoi.Optional, null);
RollOverAppearanceKey = new VersionedName(StringTable.bvwc(-1061095871), dk.StreamArrayOrName, 137, gwz.PDF_1_0, aoi.Optional, null);
DownAppearanceKey = new VersionedName(StringTable.bvwc(-1061095846), dk.StreamArrayOrName, 137, gwz.PDF_1_3, aoi.Optional, null);
AlternateAppearanceKey = new VersionedName(StringTable.bvwc(-1061095508), dk.StreamOrName, 137, gwz.PDF_1_0, aoi.Optional, null);
HorizontalScaleKey = new VersionedName(StringTable.bvwc(-1061095515), dk.Number, 137, gwz.PDF_1_3, aoi.Optional, null);
VerticalScaleKey = new VersionedName(StringTable.bvwc(-1061095490), dk.Number, 137, gwz.PDF_1_3, aoi.Optional, null);
IsHiddenKey = new VersionedName(StringTable.bvwc(-1061095497), dk.Boolean, 138, gwz.PDF_1_0, aoi.Optional, null);
BorderStyleKey = new VersionedName(StringTable.bvwc(-1060798084), dk.ArrayOrName, 138, gwz.PDF_1_4, aoi.Optional, null);
HighlightAppearanceKey = new VersionedName(StringTable.bvwc(-1061095544), dk.DictionaryOrName, 138, gwz.PDF_1_4, aoi.Optional, null);
LeftMarginKey = new VersionedName(StringTable.bvwc(-1060961330), dk.Number, 138, gwz.PDF_1_4, aoi.Optional, null);
TopMarginKey = new VersionedName(StringTable.bvwc(-1060767924), dk.Number, 138, gwz.PDF_1_4, aoi.Optional, null);
IsReadOnlyKey = new VersionedName(StringTable.bvwc(-1061095524), dk.Boolean, 138, gwz.PDF_1_4, aoi.Optional, null);
IsRequiredKey = new VersionedName(StringTable.bvwc(-1061095530), dk.Boolean, 138, gwz.PDF_1_4, aoi.Optional, null);
FieldNameKey = new VersionedName(StringTable.bvwc(-1061095441), dk.Name, 0, gwz.PDF_2_0, aoi.Optional, null);
RectangleKey = new VersionedName(StringTable.bvwc(-1061095436), dk.Array, 0, gwz.PDF_2_0, aoi.Optional, null);
// ToDictionary throws ArgumentException if two of these ten keys share a name, so a new key added
// here must have a distinct name.
KnownKeys = new[] { DestinationKey, ResourceDictKey, ContentKey, AppearanceDictKey, NormalAppearanceKey, RollOverAppearanceKey, DownAppearanceKey, AlternateAppearanceKey, FieldNameKey, RectangleKey }.ToDictionary(static a => a.GetName());
NormalIntent = EnumMapper.ToInvCode(IntentType.Normal);
// Hands ObjectSource.tnn a factory that wraps a PdfDictionary in a new Annotation2.
ObjectSource.tnn(PdfObjectFactory.ForDictionary(dict => new Annotation2(dict)));
}

/// <summary>
/// Stores the wrapper in the dictionary's cfcv field, so GetOrCreate can later find this instance
/// from the dictionary alone.
/// </summary>
private Annotation2(PdfDictionary src) {
bafp = src;
bafp.cfcv = this;
}

internal override ObjectSource Source { get => bafp; }

internal override PdfDictionary GetNativeObject() { return bafp; }

internal override PdfObjectType2 GetExtGState() { return PdfObjectHelper.aolx(this, false, PdfObjectType2.ExtGState); }

internal override void SetExtGState(PdfObjectType2 value) { PdfObjectHelper.aolz(this, value, false, PdfObjectType2.ExtGState); }

/// <summary>
/// Wraps the fresh dictionary that PdfDictionary.bika returns.
/// </summary>
internal static Annotation2 Create() { return new Annotation2(PdfDictionary.bika()); }

/// <summary>
/// Returns the wrapper already linked through cfcv, or a new one, which then links itself in its
/// constructor.
/// </summary>
private static Annotation2 GetOrCreate(PdfDictionary src) => src.cfcv as Annotation2 ?? new Annotation2(src);

/// <summary>
/// True as soon as one of the ten KnownKeys has a non-null entry; false for a dictionary with none
/// of them.
/// </summary>
internal bool HasAnyKey() => KnownKeys.Values.Any(x => bafp.biky(x) is not null);

/// <summary>
/// Wraps the dictionary that bikr builds from bafp with an identity selector and a filter that
/// keeps only keys absent from KnownKeys.
/// </summary>
internal Annotation2 WithoutKnownKeys() => new Annotation2(bafp.bikr(static a => a, a => !KnownKeys.ContainsKey(a)));

public double? GetLineWidth() => (bafp.biky(LineWidthKey) as NumericValue)?.GetDouble();

public void SetLineWidth(double? value) => bafp.bikz(LineWidthKey, NumericValue.Create(value));

/// <summary>
/// Stores the enum's underlying integer, for example a member with value 2 becomes the PDF integer
/// 2; null is passed through.
/// </summary>
public void SetFirstColor(LineCap2? value) => bafp.bikz(FirstColorKey, value is null ? null : PdfInteger.bqgf((int)value));

public void SetSecondColor(BlendKind? value) => bafp.bikz(SecondColorKey, value is null ? null : PdfInteger.bqgf((int)value));

public double? GetMiterLimit() => (bafp.biky(MiterLimitKey) as NumericValue)?.GetDouble();

public void SetMiterLimit(double? value) => bafp.bikz(MiterLimitKey, NumericValue.Create(value));

/// <summary>
/// Expects a two-element array: entry 0 must resolve through atsj to a PdfArray and entry 1 to a
/// NumericValue, otherwise a cast throws InvalidCastException. A missing entry gives null.
/// </summary>
public CellValue? GetDashArray() {
var arr = bafp.biky(DashArrayKey) as PdfArray;
return arr is null ? null : CellValue.avdr((PdfArray)arr[0].atsj(), ((NumericValue)arr[1].atsj()).GetDouble());
}

/// <summary>
/// A null value stores null. Otherwise it writes a two-element array of the value's array, or an
/// empty PdfArray when avds returns null, followed by its number.
/// </summary>
public void SetDashArray(CellValue? value) {
PdfArray arr = null;
if (value is { } value2) {
arr = PdfArray.bbxq(2);
arr.Add(value2.avds() ?? PdfArray.bbxq());
arr.Add(NumericValue.Create(value2.avdq()));
}
bafp.bikz(DashArrayKey, arr);
}

/// <summary>
/// Only a BinarySequence entry is returned, wrapped in a ColorIntentValue; any other type gives
/// null.
/// </summary>
public ColorIntentValue? GetDestination() => bafp.biky(DestinationKey) is BinarySequence value ? new ColorIntentValue(value) : null;

public void SetDestination(ColorIntentValue? value) => bafp.bikz(DestinationKey, value?.bhpd());

public bool? GetIsVisible() => (bafp.biky(IsVisibleKey) as BooleanValue)?.GetBoolValue();

public void SetIsVisible(bool? value) => bafp.bikz(IsVisibleKey, BooleanValue.FromBool(value));

public bool? GetIsLocked() => (bafp.biky(IsLockedKey) as BooleanValue)?.GetBoolValue();

public void SetIsLocked(bool? value) => bafp.bikz(IsLockedKey, BooleanValue.FromBool(value));

/// <summary>
/// PdfInteger.bqgf receives the nullable value directly, so null goes to that call unchanged.
/// </summary>
public void SetStrokeCap(int? value) => bafp.bikz(StrokeCapKey, PdfInteger.bqgf(value));

/// <summary>
/// Reads a two-element array whose first entry must be an IndirectObject holding a PdfDictionary
/// and whose second must resolve to a number. If the entry is not an array, it returns false with
/// type null and frequency NaN.
/// </summary>
public bool TryGetClipPath(out FontBase type, out double frequency) {
if (bafp.biky(ClipPathKey) is PdfArray arr) {
type = FontBase.adep((PdfDictionary)((IndirectObject)arr[0]).GetValue());
frequency = ((NumericValue)arr[1].atsj()).GetDouble();
return true;
}
type = null;
frequency = double.NaN;
return false;
}

/// <summary>
/// A null type stores null and ignores frequency. Otherwise it reuses the source object's existing
/// ParentObject reference or wraps the object in a new IndirectObject, so entry 0 is always an
/// indirect reference as TryGetClipPath expects.
/// </summary>
public void SetClipPath(FontBase type, double frequency) {
PdfArray arr = null;
if (type is not null) {
arr = PdfArray.bbxq(2);
arr.Add(type.GetSourceObject().ParentObject ?? IndirectObject.Create(type.GetSourceObject()));
arr.Add(NumericValue.Create(frequency));
}
bafp.bikz(ClipPathKey, arr);
}

/// <summary>
/// Only a DataNode2 entry is returned; any other type gives null.
/// </summary>
public DataNode2? GetResourceDict() => bafp.biky(ResourceDictKey) as DataNode2;

/// <summary>
/// Stores the result of GetEditableVersion(false), not necessarily the passed instance itself.
/// </summary>
public void SetResourceDict(DataNode2? value) => bafp.bikz(ResourceDictKey, value?.GetEditableVersion(false));

public PdfValue? GetContent() => bafp.biky(ContentKey);

/// <summary>
/// Stores value.atsl() rather than value itself; the other PdfValue setters below do the same.
/// </summary>
public void SetContent(PdfValue? value) => bafp.bikz(ContentKey, value?.atsl());

public DataNode2? GetAppearanceDict() => bafp.biky(AppearanceDictKey) as DataNode2;

public void SetAppearanceDict(DataNode2? value) => bafp.bikz(AppearanceDictKey, value?.GetEditableVersion(false));

public PdfValue? GetNormalAppearance() => bafp.biky(NormalAppearanceKey);

public void SetNormalAppearance(PdfValue? value) => bafp.bikz(NormalAppearanceKey, value?.atsl());

public PdfValue? GetRollOverAppearance() => bafp.biky(RollOverAppearanceKey);

public void SetRollOverAppearance(PdfValue? value) => bafp.bikz(RollOverAppearanceKey, value?.atsl());

public PdfValue? GetDownAppearance() => bafp.biky(DownAppearanceKey);

public void SetDownAppearance(PdfValue? value) => bafp.bikz(DownAppearanceKey, value?.atsl());

public PdfValue? GetAlternateAppearance() => bafp.biky(AlternateAppearanceKey);

public void SetAlternateAppearance(PdfValue? value) => bafp.bikz(AlternateAppearanceKey, value?.atsl());

public double? GetHorizontalScale() => (bafp.biky(HorizontalScaleKey) as NumericValue)?.GetDouble();

public void SetHorizontalScale(double? value) => bafp.bikz(HorizontalScaleKey, NumericValue.Create(value));

public double? GetVerticalScale() => (bafp.biky(VerticalScaleKey) as NumericValue)?.GetDouble();

public void SetVerticalScale(double? value) => bafp.bikz(VerticalScaleKey, NumericValue.Create(value));

public bool? GetIsHidden() => (bafp.biky(IsHiddenKey) as BooleanValue)?.GetBoolValue();

public void SetIsHidden(bool? value) => bafp.bikz(IsHiddenKey, BooleanValue.FromBool(value));

public PdfValue? GetBorderStyle() => bafp.biky(BorderStyleKey);

public void SetBorderStyle(PdfValue? value) => bafp.bikz(BorderStyleKey, value?.atsl());

public PdfValue? GetHighlightAppearance() => bafp.biky(HighlightAppearanceKey);

public void SetHighlightAppearance(PdfValue? value) => bafp.bikz(HighlightAppearanceKey, value?.atsl());

/// <summary>
/// Stores the mask's dictionary through SetHighlightAppearance; a null mask stores null.
/// </summary>
public void SetHighlightAppearanceFrom(SoftMask? value) => SetHighlightAppearance(value?.GetDictionary());

public double? GetLeftMargin() => (bafp.biky(LeftMarginKey) as NumericValue)?.GetDouble();

public void SetLeftMargin(double? value) => bafp.bikz(LeftMarginKey, NumericValue.Create(value));

public double? GetTopMargin() => (bafp.biky(TopMarginKey) as NumericValue)?.GetDouble();

public void SetTopMargin(double? value) => bafp.bikz(TopMarginKey, NumericValue.Create(value));

public bool? GetIsReadOnly() => (bafp.biky(IsReadOnlyKey) as BooleanValue)?.GetBoolValue();

public void SetIsReadOnly(bool? value) => bafp.bikz(IsReadOnlyKey, BooleanValue.FromBool(value));

public bool? GetIsRequired() => (bafp.biky(IsRequiredKey) as BooleanValue)?.GetBoolValue();

public void SetIsRequired(bool? value) => bafp.bikz(IsRequiredKey, BooleanValue.FromBool(value));

/// <summary>
/// Returns null when the entry is absent or not a BinarySequence.
/// </summary>
public BinarySequence GetFieldName() => bafp.biky(FieldNameKey) as BinarySequence;

/// <summary>
/// Stores the sequence as given, with no conversion; null is passed through.
/// </summary>
public void SetFieldName(BinarySequence value) => bafp.bikz(FieldNameKey, value);

/// <summary>
/// Unlike GetDashArray, entries 0 and 1 are cast to NumericValue directly without atsj, so they
/// must be direct numbers. Any other type makes the cast throw.
/// </summary>
public Point4? GetRectangle() {
var arr = bafp.biky(RectangleKey) as PdfArray;
return arr is null ? null : new Point4(((NumericValue)arr[0]).GetDouble(), ((NumericValue)arr[1]).GetDouble());
}

/// <summary>
/// Writes a two-element array of bslh then bsli, the order GetRectangle reads back; null stores
/// null.
/// </summary>
public void SetRectangle(Point4? value) {
PdfArray arr = null;
if (value is { } value2) {
arr = PdfArray.bbxq(2);
arr.Add(NumericValue.Create(value2.bslh()));
arr.Add(NumericValue.Create(value2.bsli()));
}
bafp.bikz(RectangleKey, arr);
}

/// <summary>
/// Delegates to ApplyTo and returns its result as the base type.
/// </summary>
private protected sealed override ViewNodeBase __nfe67aae9768f8c958addf1f3(PdfDocument fileCache) => ApplyTo(fileCache);

/// <summary>
/// When MoveTo reports true, src must be a PdfDictionary, or the cast throws. It is wrapped through
/// GetOrCreate so an existing wrapper is reused; when MoveTo reports false, this instance is
/// returned.
/// </summary>
internal Annotation2 ApplyTo(PdfDocument fileCache) => MoveTo(bafp, fileCache, true, out DataNode2 src) ? GetOrCreate((PdfDictionary)src) : this;

/// <summary>
/// True when biky returns any non-null entry for the key, whatever its type.
/// </summary>
private bool HasKey(VersionedName entry) => bafp.biky(entry) is not null;
}
