/*
 * Holds several separate internal types for PDF and image work. BrushKey stores graphics-state
 * values plus a bitmask of which ones were assigned, and gives value equality and hashing through
 * its CachedHashEquatable base. Annotation and AnnotationDictionary wrap a PdfDictionary and read
 * or write its entries through PdfKeyDescriptor objects; Annotation also keeps the Hidden, NoView
 * and Print flags consistent and decides whether an appearance form is drawn for a given output
 * target. BrushImageFilter holds a brush, an opacity and colors, and hands itself to a new
 * per-pixel processor. ByteRotateTransform rotates every 4-byte group of a buffer, and
 * TextRunBounds computes a text run's box on first request and keeps it.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

/// <summary>
/// Each setter stores its value through SetField and then ORs its bit into _notDefaultFlags, even
/// when the new value equals the old one. Equality compares that mask too, so a key with Flatness
/// explicitly set to 1 differs from Default, whose flatness is also 1 but whose mask is None.
/// </summary>
internal sealed class BrushKey : CachedHashEquatable<BrushKey> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly BrushKey Default;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _overprintFill;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _overprintStroke;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _overprintMode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Operand _blackGeneration;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Operand _undercolorRemoval;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Operand _transfer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Operand _halftone;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Point2D? _halftoneOrigin;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double _flatness;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double _smoothness;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BrushKey.PropertyFlags _notDefaultFlags;

    /// <summary>
    /// Private, so this file's only construction is the static constructor that builds Default.
    /// </summary>
    private BrushKey() {
    }

    static BrushKey() {
        BrushKey output = new BrushKey();

        (
            output._overprintFill,
            output._overprintStroke,
            output._overprintMode,
            output._blackGeneration,
            output._undercolorRemoval,
            output._transfer,
            output._halftone
        ) = (
            false,
            false,
            0,
            null!,
            null!,
            null!,
            null!
        );

        output._halftoneOrigin = default;
        output._flatness = 1;
        output._smoothness = double.NaN;
        output._notDefaultFlags = BrushKey.PropertyFlags.None;

        // Runs after every field holds its default, so the hash cache is reset against the final
        // values rather than a partly built object.
        output.ResetHashCache(true);
        Default = output;
    }

    protected override EffectTarget GetEquatableKey() {
        // Returns the same constant for every instance, so this key never tells one BrushKey from
        // another.
        return EffectTarget.DeviceDependent;
    }

    public bool GetOverprintFill() {
        return _overprintFill;
    }

    public void SetOverprintFill(bool value) {
        SetField(ref _overprintFill, value);
        _notDefaultFlags |= PropertyFlags.OverprintFill;
    }

    public bool GetOverprintStroke() {
        return _overprintStroke;
    }

    public void SetOverprintStroke(bool value) {
        SetField(ref _overprintStroke, value);
        _notDefaultFlags |= PropertyFlags.OverprintStroke;
    }

    public int GetOverprintMode() {
        return _overprintMode;
    }

    public void SetOverprintMode(int value) {
        SetField(ref _overprintMode, value);
        _notDefaultFlags |= PropertyFlags.OverprintMode;
    }

    public Operand GetBlackGeneration() {
        return _blackGeneration;
    }

    public void SetBlackGeneration(Operand value) {
        SetField(ref _blackGeneration, value);
        _notDefaultFlags |= PropertyFlags.BlackGeneration;
    }

    public Operand GetUndercolorRemoval() {
        return _undercolorRemoval;
    }

    public void SetUndercolorRemoval(Operand value) {
        SetField(ref _undercolorRemoval, value);
        _notDefaultFlags |= PropertyFlags.UndercolorRemoval;
    }

    public Operand GetTransfer() {
        return _transfer;
    }

    public void SetTransfer(Operand value) {
        SetField(ref _transfer, value);
        _notDefaultFlags |= PropertyFlags.Transfer;
    }

    public Operand GetHalftone() {
        return _halftone;
    }

    public void SetHalftone(Operand value) {
        SetField(ref _halftone, value);
        _notDefaultFlags |= PropertyFlags.Halftone;
    }

    public Point2D? GetHalftoneOrigin() {
        return _halftoneOrigin;
    }

    public void SetHalftoneOrigin(Point2D? value) {
        SetField(ref _halftoneOrigin, value);
        _notDefaultFlags |= PropertyFlags.HalftoneOrigin;
    }

    public double GetFlatness() {
        return _flatness;
    }

    public void SetFlatness(double value) {
        SetField(ref _flatness, value);
        _notDefaultFlags |= PropertyFlags.Flatness;
    }

    public double GetSmoothness() {
        return _smoothness;
    }

    public void SetSmoothness(double value) {
        SetField(ref _smoothness, value);
        _notDefaultFlags |= PropertyFlags.Smoothness;
    }

    /// <summary>
    /// True when at least one bit of the given mask is set. For example, with only Flatness set,
    /// IsSet(OverprintFill | Flatness) is true.
    /// </summary>
    public bool IsSet(BrushKey.PropertyFlags flags) {
        return (_notDefaultFlags & flags) != 0;
    }

    /// <summary>
    /// Exactly the negation of IsSet: with only Flatness set, IsNotSet(OverprintFill | Flatness) is
    /// false.
    /// </summary>
    public bool IsNotSet(BrushKey.PropertyFlags flags) {
        return (_notDefaultFlags & flags) == 0;
    }

    /// <summary>
    /// Unlike the setters, this only adds bits and leaves the property values as they are, and it
    /// writes the mask through SetField instead of a plain OR.
    /// </summary>
    public void MarkSet(BrushKey.PropertyFlags flags) {
        SetField(ref _notDefaultFlags, _notDefaultFlags | flags);
    }

    /// <summary>
    /// Must stay in step with HashCore: every field compared here is also hashed there. Operand
    /// fields go through object.Equals, which treats two nulls as equal. The doubles are compared
    /// through StopMarker.Sentinel instead of ==.
    /// </summary>
    protected override bool EqualsCore(BrushKey other) {
        return _overprintFill == other._overprintFill
            && _overprintStroke == other._overprintStroke
            && _overprintMode == other._overprintMode
            && _notDefaultFlags == other._notDefaultFlags
            && StopMarker.Sentinel.Equals(_flatness, other._flatness)
            && (double.IsNaN(_smoothness) ? double.IsNaN(other._smoothness) : StopMarker.Sentinel.Equals(_smoothness, other._smoothness))
            && _halftoneOrigin == other._halftoneOrigin
            && object.Equals(_blackGeneration, other._blackGeneration)
            && object.Equals(_undercolorRemoval, other._undercolorRemoval)
            && object.Equals(_transfer, other._transfer)
            && object.Equals(_halftone, other._halftone);
    }

    protected override void HashCore(ref HashCombiner hash) {
        hash.Add(_overprintFill.GetHashCode());
        hash.Add(_overprintStroke.GetHashCode());
        hash.Add(_overprintMode.GetHashCode());
        hash.Add(HashExtensions.SafeHashCode(_blackGeneration));
        hash.Add(HashExtensions.SafeHashCode(_undercolorRemoval));
        hash.Add(HashExtensions.SafeHashCode(_transfer));
        hash.Add(HashExtensions.SafeHashCode(_halftone));
        hash.Add(_halftoneOrigin.GetHashCode());
        hash.Add(StopMarker.Sentinel.GetHashCode(_flatness));
        // A NaN smoothness always hashes to 0, so keys that EqualsCore treats as equal because
        // both are NaN also get the same hash.
        hash.Add(double.IsNaN(_smoothness) ? 0 : StopMarker.Sentinel.GetHashCode(_smoothness));
        hash.Add((int)_notDefaultFlags);
    }

    /// <summary>
    /// Only the four Operand references pass through CloneIfNeeded. The value fields and the flag
    /// mask are not touched here, and with null options nothing is done at all.
    /// </summary>
    protected override void CopyFrom(CloneOptions2 options) {
        if (options != null) {
            CloneIfNeeded(ref _blackGeneration, options);
            CloneIfNeeded(ref _undercolorRemoval, options);
            CloneIfNeeded(ref _transfer, options);
            CloneIfNeeded(ref _halftone, options);
        }
    }

    /// <summary>
    /// One bit per settable property, ten bits from 1 to 512. Values can be OR-ed into masks for
    /// IsSet, IsNotSet and MarkSet, and HashCore casts the mask to int.
    /// </summary>
    internal enum PropertyFlags {
        None = 0,
        OverprintFill = 1 << 0,
        OverprintStroke = 1 << 1,
        OverprintMode = 1 << 2,
        BlackGeneration = 1 << 3,
        UndercolorRemoval = 1 << 4,
        Transfer = 1 << 5,
        Halftone = 1 << 6,
        HalftoneOrigin = 1 << 7,
        Flatness = 1 << 8,
        Smoothness = 1 << 9
    }
}

/// <summary>
/// Pairs an optional algorithm name with optional raw parameter bytes.
/// </summary>
internal readonly struct AlgorithmIdentifier {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string? _algorithmName;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[]? _parameters;

    internal AlgorithmIdentifier(string? algorithmName, byte[]? parameters) {
        _algorithmName = algorithmName;
        _parameters = parameters;
    }

    /// <summary>
    /// Returns null when there is no name. Otherwise it asks NameTables.Table.ccjl for a match and,
    /// when that gives null, builds an Oid that uses the name as both value and friendly name.
    /// </summary>
    public Oid? GetOid() {
        if (_algorithmName == null)
            return null;

        return NameTables.Table.ccjl(_algorithmName) ?? new Oid(_algorithmName, _algorithmName);
    }

    /// <summary>
    /// Returns the stored array itself, so changes a caller makes show up in every copy of this
    /// struct.
    /// </summary>
    public byte[]? GetParameters() {
        return _parameters;
    }

    /// <inheritdoc />
    public override string ToString() => NameTableBuilder.ccjp(GetOid());
}

internal abstract partial class Annotation : CidSystemInfoBase {
    /// <summary>
    /// Created on first call to GetFields and reused after that.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FieldCollection _fields;

    /// <summary>
    /// Subclasses supply the subtype, the way a new bounding box is applied, the action object and
    /// a copy made for new bounds.
    /// </summary>
    public abstract AnnotationFlagKind GetAnnotationKind();
    private protected abstract void ApplyBoundingBox(BoundingBox2 bounds);
    private protected abstract AnnotationBase2 GetActionCore();
    internal abstract Annotation CreateFrom(BoundingBox2 bounds);

    /// <summary>
    /// Stores the dictionary and sets its cyty back-link to this wrapper; DocumentOwner reads the
    /// same field on the dictionary's czfk object.
    /// </summary>
    private protected Annotation(PdfDictionary source) {
        PropertyStore = source;
        PropertyStore.cyty = this;
    }

    /// <summary>
    /// Each descriptor gives the entry's key string from the resource table, its object type, a
    /// number, the lowest PDF version and a requirement. Of the six, only the bounds entry is
    /// Required, and only the page entry is Indirect.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _boundsKey = new PdfKeyDescriptor(
        ResourceStrings.GetString(-1865088455),
        PdfObjectType2.Array,
        391,
        PdfVersion.PDF_1_0,
        PdfRequirement.Required,
        null
    );

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _contentsKey = new PdfKeyDescriptor(
        ResourceStrings.GetString(-1865058669),
        PdfObjectType2.String,
        391,
        PdfVersion.PDF_1_0,
        PdfRequirement.Optional,
        null
    );

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _pageKey = new PdfKeyDescriptor(
        ResourceStrings.GetString(-1865222279),
        PdfObjectType2.Dictionary,
        391,
        PdfVersion.PDF_1_3,
        PdfRequirement.Indirect,
        null
    );

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _nameKey = new PdfKeyDescriptor(
        ResourceStrings.GetString(-1865088466),
        PdfObjectType2.String,
        391,
        PdfVersion.PDF_1_4,
        PdfRequirement.Optional,
        null
    );

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _flagsKey = new PdfKeyDescriptor(
        ResourceStrings.GetString(-1865223737),
        PdfObjectType2.Number,
        391,
        PdfVersion.PDF_1_1,
        PdfRequirement.Optional,
        null
    );

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _parentKey = new PdfKeyDescriptor(
        ResourceStrings.GetString(-1865088491),
        PdfObjectType2.Dictionary,
        392,
        PdfVersion.PDF_1_5,
        PdfRequirement.Optional,
        null
    );

    internal sealed override DataSource2 Source => PropertyStore;

    internal sealed override PdfDictionary GetDictionary() {
        return PropertyStore;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfDocument2 DocumentOwner {
        // Gives null when czfk is null; the cast fails if that object's cyty is not a
        // PdfDocument2.
        get => (PdfDocument2)PropertyStore.czfk?.cyty;
    }

    private protected void SetAnnotationKind(AnnotationFlagKind kind) {
        PropertyStore.SetInheritableValue(PdfDictionary.SubtypeKey, EnumConverter.aqzf(kind));
    }

    /// <summary>
    /// The previous box is read through ccym before the new one is written, because the comparison
    /// needs the old values. The action is marked dirty only when aiap or aiaq differ between old
    /// and new box; any other change leaves it alone.
    /// </summary>
    public void SetBoundingBox(BoundingBox2 boundingBox) {
        ArgumentValidator.NotNull(boundingBox, ResourceStrings.GetString(-1865273197));

        BoundingBox2 boxBefore = ccym();
        PropertyStore.SetInheritableValue(_boundsKey, boundingBox.Source.cpuf(false));

        if (boundingBox.aiap() != boxBefore.aiap() || boundingBox.aiaq() != boxBefore.aiaq()) {
            GetAction().MarkDirty();
        }
    }

    public void SetBoundingBox(double x, double y, double width, double height) {
        SetBoundingBox(BoundingBox2.aiak(x, y, width, height));
    }

    /// <summary>
    /// Keeps aial and aiam of the current box and only replaces width and height; it goes through
    /// SetBoundingBox, so the dirty check still runs.
    /// </summary>
    public void SetSize(double width, double height) {
        BoundingBox2 box = ccym();
        SetBoundingBox(BoundingBox2.aiak(box.aial(), box.aiam(), new PageDimensions(width, height)));
    }

    /// <summary>
    /// Same write as SetBoundingBox, but with no null check and no dirty check on the action.
    /// </summary>
    private protected void SetBoundingBoxSkip(BoundingBox2 boundingBox) {
        PropertyStore.SetInheritableValue(_boundsKey, boundingBox.Source.cpuf(false));
    }

    internal PdfPage Page {
        set {
            // A null page is passed on to the store as null.
            PropertyStore.SetInheritableValue(_pageKey, value != null ? value.GetDictionary() : null);
        }
    }

    private Operand GetNameEntry() {
        return ArrayAccessor.cxvy(PropertyStore, _nameKey);
    }

    private void SetNameEntry(Operand name) {
        PropertyStore.SetInheritableValue(_nameKey, name);
    }

    internal string? GetName() {
        return GetNameEntry()?.ToString();
    }

    internal void SetName(string? annotationName) {
        SetNameEntry(ByteSequence.FromNullable(annotationName));
    }

    /// <summary>
    /// Only null gets a new GUID string; an empty string is kept as it is.
    /// </summary>
    internal void SetNameOrNew(string? annotationName) {
        string? name = annotationName;

        if (annotationName == null) {
            name = Guid.NewGuid().ToString();
        }

        SetName(name);
    }

    /// <summary>
    /// Returns true only when an appearance exists, its bounds pass the aias check and the flags
    /// make it visible for the target. Several false paths leave appearance and appearanceBounds
    /// null, but the appearance-bounds and flag checks return false with both already assigned.
    /// </summary>
    internal bool TryGetAppearance(OutputTarget2 target, FormXObject? form, out bool noRotate, [NotNullWhen(true)] out FormXObject? appearance, out BoundingBox2 bounds, [NotNullWhen(true)] out BoundingBox2? appearanceBounds) {
        noRotate = false;
        bounds = ccym();

        // When the annotation's own box fails the aias check, nothing is drawn, whatever its kind
        // or flags.
        if (bounds.aias()) {
            appearance = null;
            appearanceBounds = null;
            return false;
        }

        AnnotationFlagKind kind = GetAnnotationKind();

        switch (kind) {
        // These three kinds are never drawn through this method.
        case AnnotationFlagKind.Link:
        case AnnotationFlagKind.Popup:
        case AnnotationFlagKind.Projection:
            appearance = null;
            appearanceBounds = null;
            return false;
        default:
            break;
        }

        if (form != null) {
            appearance = form;
        }
        else {
            // Without a supplied form, the appearance comes from GetAction, and only when
            // IsAppearanceMissing returns true; otherwise the method returns false here.
            AnnotationBase2 action = GetAction();

            if (!action.IsAppearanceMissing()) {
                appearance = null;
                appearanceBounds = null;
                return false;
            }

            appearance = action.GetAppearance();
        }

        if (appearance == null) {
            appearanceBounds = null;
            return false;
        }

        appearanceBounds = appearance.adfx();

        if (appearanceBounds.aias()) {
            return false;
        }

        AnnotationFlags annotationFlags = cczg();

        // The Invisible flag only stops drawing when the kind is the enum's zero value.
        if (byb.agkx(annotationFlags, AnnotationFlags.Invisible) && GetAnnotationKind() == 0)
            return false;

        // Hidden always hides. For a Printer target the Print flag must be set; for any other
        // target NoView must be clear. For example, Print plus NoView prints but does not show on
        // screen.
        bool isVisible = !byb.agkx(annotationFlags, AnnotationFlags.Hidden) &&
            (target == OutputTarget2.Printer ? byb.agkx(annotationFlags, AnnotationFlags.Print) : !byb.agkx(annotationFlags, AnnotationFlags.NoView));

        if (isVisible) {
            // Read only when visible, so noRotate stays false on every false return.
            noRotate = byb.agkx(cczg(), AnnotationFlags.NoRotate);
        }

        return isVisible;
    }

    /// <summary>
    /// Either flag counts, so an annotation that prints but is NoView is still reported as hidden.
    /// </summary>
    private protected bool IsHidden() {
        AnnotationFlags annotationFlags = cczg();
        return byb.agkx(annotationFlags, AnnotationFlags.Hidden) || byb.agkx(annotationFlags, AnnotationFlags.NoView);
    }

    /// <summary>
    /// With Print set, hiding uses NoView and clears Hidden, so the annotation still prints;
    /// without Print, it uses Hidden and clears NoView. For example, Print becomes Print | NoView,
    /// and IsPrintable stays true. Showing clears both.
    /// </summary>
    private protected void SetHidden(bool value) {
        AnnotationFlags annotationFlags = cczg();

        if (value) {
            if (byb.agkx(annotationFlags, AnnotationFlags.Print)) {
                annotationFlags = byb.agky(byb.agky(annotationFlags, AnnotationFlags.Hidden, false), AnnotationFlags.NoView, true);
            }
            else {
                annotationFlags = byb.agky(byb.agky(annotationFlags, AnnotationFlags.Hidden, true), AnnotationFlags.NoView, false);
            }
        }
        else {
            annotationFlags = byb.agky(byb.agky(annotationFlags, AnnotationFlags.Hidden, false), AnnotationFlags.NoView, false);
        }

        SetFlags(annotationFlags);
    }

    /// <summary>
    /// Print must be set and Hidden clear; NoView does not matter here.
    /// </summary>
    private protected bool IsPrintable() {
        AnnotationFlags annotationFlags = cczg();
        return !byb.agkx(annotationFlags, AnnotationFlags.Hidden) && byb.agkx(annotationFlags, AnnotationFlags.Print);
    }

    /// <summary>
    /// Sets Print first, then converts between Hidden and NoView so that IsHidden gives the same
    /// answer as before. Making it printable while Hidden turns Hidden into NoView; making it
    /// unprintable while NoView turns NoView into Hidden.
    /// </summary>
    private protected void SetPrintable(bool value) {
        AnnotationFlags annotationFlags = cczg();
        annotationFlags = byb.agky(annotationFlags, AnnotationFlags.Print, value);

        if (value) {
            if (byb.agkx(annotationFlags, AnnotationFlags.Hidden)) {
                annotationFlags = byb.agky(byb.agky(annotationFlags, AnnotationFlags.Hidden, false), AnnotationFlags.NoView, true);
            }
        }
        else if (byb.agkx(annotationFlags, AnnotationFlags.NoView)) {
            annotationFlags = byb.agky(byb.agky(annotationFlags, AnnotationFlags.Hidden, true), AnnotationFlags.NoView, false);
        }

        SetFlags(annotationFlags);
    }

    private protected bool IsReadOnly() {
        return byb.agkx(cczg(), AnnotationFlags.ReadOnly);
    }

    private protected void SetReadOnly(bool value) {
        SetFlags(byb.agky(cczg(), AnnotationFlags.ReadOnly, value));
    }

    public bool IsLocked() {
        return byb.agkx(cczg(), AnnotationFlags.Locked);
    }

    public void SetLocked(bool value) {
        SetFlags(byb.agky(cczg(), AnnotationFlags.Locked, value));
    }

    private protected virtual string? GetContents() {
        return PropertyStore.GetInheritableValue(_contentsKey)?.ToString();
    }

    private protected virtual void SetContents(string? value) {
        PropertyStore.SetInheritableValue(_contentsKey, ByteSequence.FromNullable(value));
    }

    internal void SetFlags(AnnotationFlags flags) {
        // A zero flag set is passed as null, not as the number 0.
        PropertyStore.SetInheritableValue(_flagsKey, (int)flags != 0 ? CachedNumber.FromInt32((int)flags) : null);
    }

    public FieldCollection GetFields() {
        return _fields ?? (_fields = new FieldCollection(this));
    }

    public AnnotationBase2 GetAction() {
        return GetActionCore();
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfBaseObject ParentObject {
        // The as cast turns an entry that is not a dictionary into null before it reaches ccid.
        get => PdfBaseObject.ccid(PropertyStore.GetInheritableValue(_parentKey) as PdfDictionary);
    }

    internal bool HasBoundingBox() {
        return PropertyStore.ContainsKey(_boundsKey.cgpn());
    }

    /// <summary>
    /// When the other annotation belongs to a different document and other.Source.cptg() is true,
    /// the document's ctqq.cfhy is given both sources before anything else is copied.
    /// </summary>
    internal virtual void CopyFrom(Annotation other) {
        PdfDocument2 document = DocumentOwner;

        if (!ReferenceEquals(document, other.DocumentOwner) && other.Source.cptg()) {
            document.ctqq.cfhy(other.Source, Source);
        }

        // The other's name is not copied; when it has one, this annotation gets a newly generated
        // GUID name.
        if (other.GetNameEntry() != null) {
            SetNameOrNew(null);
        }

        SetFlags(other.cczg());
        // Flags are written before the action state is taken from the other's action through bfdh.
        GetAction().bfdh(other.GetAction());
    }

    internal void InvalidateAppearance() {
        GetAction().MarkDirty();
    }
}

/// <summary>
/// Holds a brush, an opacity and a color list for image processing; each CreateProcessor call
/// builds a new kce bound to this filter.
/// </summary>
internal sealed class BrushImageFilter : ImageFilter {
    private readonly dku _brush;
    private readonly float _opacity;

    /// <summary>
    /// The shorter constructors fill in opacity 1F and the Color2.cymj colors and chain to the
    /// four-argument one.
    /// </summary>
    public BrushImageFilter(dku brush) : this(brush, 1F) {
    }

    public BrushImageFilter(dku brush, float opacity) : this(brush, opacity, Color2.cymj) {
    }

    public BrushImageFilter(dku brush, ReadOnlyMemory<Color2> colors) : this(brush, 1F, colors) {
    }

    public BrushImageFilter(dku brush, float opacity, ReadOnlyMemory<Color2> colors) {
        // Colors are checked before the brush, so with both inputs invalid this call reports
        // first.
        Guard.ccmo(colors.Length, 0, ResourceStrings.GetString(-1865283916));
        Guard.NotNull(brush, ResourceStrings.GetString(-1865159604));

        _brush = brush;
        // The opacity is passed through BitMath.oup with the bounds 0 and 1 before it is stored.
        _opacity = BitMath.oup(opacity, 0F, 1F);
        cczp = colors;
    }

    public dku Brush {
        get { return _brush; }
    }

    public float GetOpacity() {
        return _opacity;
    }

    public ReadOnlyMemory<Color2> GetColors() {
        return cczp;
    }

    public FrameProcessor<TPixel> CreateProcessor<TPixel>(ExecutionSettings settings, Image<TPixel> image, Context context) where TPixel : unmanaged, IPixel<TPixel> => new kce<TPixel>(settings, this, image, context);
}

internal sealed partial class AnnotationDictionary : CidSystemInfoBase {
    /// <summary>
    /// Interned from the same resource string id as the _definition5 key.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Utf8Sequence TypeName;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _definition1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _definition2;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _definition3;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _definition4;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _definition5;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _definition6;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _definition7;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _definition8;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _definition9;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _definition10;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _definition11;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor _definition12;

    /// <summary>
    /// Besides building the keys, it registers a factory with DataSource2.bnmd that wraps a
    /// PdfDictionary in a new AnnotationDictionary.
    /// </summary>
    static AnnotationDictionary() {
        TypeName = Utf8Sequence.Intern(ResourceStrings.GetString(-1864708221));
        _definition1 = new PdfKeyDescriptor(ResourceStrings.GetString(-1864922572), PdfObjectType2.String, 237, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        _definition2 = new PdfKeyDescriptor(ResourceStrings.GetString(-1865338483), PdfObjectType2.String, 237, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        _definition3 = new PdfKeyDescriptor(ResourceStrings.GetString(-1864708215), PdfObjectType2.Name, 237, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        _definition4 = new PdfKeyDescriptor(ResourceStrings.GetString(-1865168016), PdfObjectType2.Array, 237, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        _definition5 = new PdfKeyDescriptor(ResourceStrings.GetString(-1864708221), PdfObjectType2.Array, 237, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        _definition6 = new PdfKeyDescriptor(ResourceStrings.GetString(-1864706361), (PdfObjectType2)40, 237, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        _definition7 = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088768), PdfObjectType2.Array, 238, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        _definition8 = new PdfKeyDescriptor(ResourceStrings.GetString(-1864708103), PdfObjectType2.Array, 238, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        _definition9 = new PdfKeyDescriptor(ResourceStrings.GetString(-1864708115), PdfObjectType2.Name, 238, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        _definition10 = new PdfKeyDescriptor(ResourceStrings.GetString(-1864708130), PdfObjectType2.Array, 238, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        _definition11 = new PdfKeyDescriptor(ResourceStrings.GetString(-1864708145), PdfObjectType2.Array, 239, PdfVersion.PDF_1_6, PdfRequirement.Optional, null);

        DataSource2.bnmd(TypeFactory.axri<AnnotationDictionary>(source => new AnnotationDictionary(source)));
    }

    /// <summary>
    /// Stores the dictionary and sets its cyty back-link to this wrapper.
    /// </summary>
    private AnnotationDictionary(PdfDictionary source)
    {
        cdah = source;
        cdah.cyty = this;
    }

    internal override PdfDictionary GetDictionary()
    {
        return cdah;
    }

    internal override DataSource2 Source => cdah;

    /// <summary>
    /// Wraps a new empty dictionary, so every entry reads as whatever the store returns for a
    /// missing key.
    /// </summary>
    internal static AnnotationDictionary Create()
    {
        return new AnnotationDictionary(PdfDictionary.Create());
    }

    public string? Title
    {
        // The cast fails if the stored value is not a ByteSequence; a missing entry gives null.
        get => ((ByteSequence)cdah.GetInheritableValue(_definition1))?.ToString();
        set => cdah.SetInheritableValue(_definition1, ByteSequence.FromNullable(value));
    }

    public string? Description
    {
        get => ((ByteSequence)cdah.GetInheritableValue(_definition2))?.ToString();
        set => cdah.SetInheritableValue(_definition2, ByteSequence.FromNullable(value));
    }

    internal Utf8Sequence GetKind()
    {
        return (Utf8Sequence)cdah.GetInheritableValue(_definition3);
    }

    internal void SetKind(Utf8Sequence value)
    {
        cdah.SetInheritableValue(_definition3, value);
    }

    internal PdfArray GetPoints()
    {
        return (PdfArray)cdah.GetInheritableValue(_definition4);
    }

    internal void SetPoints(PdfArray value)
    {
        cdah.SetInheritableValue(_definition4, value);
    }

    internal PdfArray GetEntries()
    {
        return (PdfArray)cdah.GetInheritableValue(_definition5);
    }

    internal void SetEntries(PdfArray value)
    {
        cdah.SetInheritableValue(_definition5, value);
    }

    private Operand GetTarget()
    {
        return cdah.GetInheritableValue(_definition6);
    }

    private void SetTarget(Operand value)
    {
        cdah.SetInheritableValue(_definition6, value);
    }

    private PdfArray GetBounds()
    {
        return (PdfArray)cdah.GetInheritableValue(_definition7);
    }

    private void SetBounds(PdfArray value)
    {
        cdah.SetInheritableValue(_definition7, value);
    }

    private PdfArray GetOffsets()
    {
        return (PdfArray)cdah.GetInheritableValue(_definition8);
    }

    private void SetOffsets(PdfArray value)
    {
        cdah.SetInheritableValue(_definition8, value);
    }

    private Utf8Sequence GetStyleName()
    {
        return (Utf8Sequence)cdah.GetInheritableValue(_definition9);
    }

    private void SetStyleName(Utf8Sequence value)
    {
        cdah.SetInheritableValue(_definition9, value);
    }

    private PdfArray GetColors()
    {
        return (PdfArray)cdah.GetInheritableValue(_definition10);
    }

    private void SetColors(PdfArray value)
    {
        cdah.SetInheritableValue(_definition10, value);
    }

    private PdfArray GetValues()
    {
        return (PdfArray)cdah.GetInheritableValue(_definition11);
    }

    private void SetValues(PdfArray value)
    {
        cdah.SetInheritableValue(_definition11, value);
    }

    /// <summary>
    /// Falls back to the base text when there is no title.
    /// </summary>
    public override string ToString() => Title ?? base.ToString();
}

/// <summary>
/// Treats each 4 bytes as one uint and rotates it left by 8 bits. For example, 0x11223344 becomes
/// 0x22334411; on a little-endian machine the bytes 1 2 3 4 come out as 4 1 2 3.
/// </summary>
internal readonly struct ByteRotateTransform : IByteSwappable, IByteCodec {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public byte GetShuffleControl() {
        return ByteTransform.Hasher.opo(2, 1, 0, 3);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Transform(ReadOnlySpan<byte> source, Span<byte> destination) {
        ref uint sourceBase = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(source));
        ref uint destinationBase = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(destination));
        // Integer division ignores up to three trailing bytes, which are left unwritten in
        // destination. Destination must be at least as long as source, because the loop writes
        // count uints with no bounds check.
        int count = source.Length / 4;

        for (int i = 0; i < count; i++) {
            uint value = Unsafe.Add(ref sourceBase, i);
            Unsafe.Add(ref destinationBase, i) = value << 8 | value >> 24;
        }
    }
}

/// <summary>
/// Bounds of one text run at an origin under a clip, computed on first request.
/// </summary>
internal struct TextRunBounds : IBounded {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly TextRun4 _run;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector2 _origin;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ClipState _clip;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Bounds _bounds;

    public TextRunBounds(in TextRun4 run, Vector2 origin, ClipState clip) {
        _run = run;
        _origin = origin;
        _clip = clip;
        // Bounds.baho is the starting value; GetBounds treats a value for which baic() is true as
        // not yet computed.
        _bounds = Bounds.baho;
    }

    public void Invalidate(bool value) {
    }

    /// <summary>
    /// Computes the run box once and keeps it. Because this is a struct, the cached value lives
    /// only in the copy on which GetBounds was called. A null clip is replaced with dmy.aqzs.
    /// </summary>
    public Bounds GetBounds() {
        if (_bounds.baic()) {
            _bounds = _run.GetRunBox(_origin, _clip ?? dmy.aqzs);
        }

        return _bounds;
    }

    public Matrix3x2 GetMediaBox() {
        // Always the identity matrix, whatever the run or origin.
        return Matrix3x2.Identity;
    }
}
