/*
 * Wraps an annotation dictionary held in bveh and reads and writes its entries through static
 * ValueDescriptor keys: rectangle, name, popup, title, flags and attribute set. Flag edits read
 * the current ilw value through bvfh, change it, and write the whole set back through SetFlags. A
 * rectangle change that alters width or height invalidates the state object from GetStateCore,
 * which derived classes supply. TryGetPrintArea combines the rectangle, the owning page and the
 * flags to decide whether the annotation is drawn for a given output target.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal abstract partial class AnnotationBase : EncodingBase
{
    /// <summary>
    /// Each descriptor pairs an entry key from StringTable with its expected object type, a minimum
    /// PDF version and a requirement level; only the rectangle is marked Required, and the popup
    /// must be Indirect.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor RectEntry = new ValueDescriptor(StringTable.GetLabel(-535458779), ObjectType.Array, 391, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor NameEntry = new ValueDescriptor(StringTable.GetLabel(-535489213), ObjectType.String, 391, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor PopupEntry = new ValueDescriptor(StringTable.GetLabel(-535600614), ObjectType.Dictionary, 391, PdfVersion.PDF_1_3, PdfRequirement.Indirect, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor TitleEntry = new ValueDescriptor(StringTable.GetLabel(-535458736), ObjectType.String, 391, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor FlagsEntry = new ValueDescriptor(StringTable.GetLabel(-535600478), ObjectType.Number, 391, PdfVersion.PDF_1_1, PdfRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor AttributeSetEntry = new ValueDescriptor(StringTable.GetLabel(-535458743), ObjectType.Dictionary, 392, PdfVersion.PDF_1_5, PdfRequirement.Optional, null);

    /// <summary>
    /// Created on the first GetCachedWrapper call and reused after that.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ahr cachedWrapper;

    internal sealed override ObjectCollectionBase Source => bveh;
    [SpecialName] internal sealed override PdfDictionary2 GetDrawing() => bveh;

    /// <summary>
    /// Casts the Parent of bveh.detw; when detw is null the result is null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd Document => (dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd)(object)bveh.detw?.Parent;

    private protected void SetSubtype(ValueType a) => bveh.araz(PdfDictionary2.aqzp, ColorConverter.aroc(a));
    public abstract ValueType GetAnnotationType();

    /// <summary>
    /// Writes the new rectangle and invalidates the state only when the size changes, so a pure
    /// move keeps it. Example: moving a 100x50 rectangle from (0,0) to (10,10) leaves the state
    /// alone, while resizing it to 120x50 calls cjkv.
    /// </summary>
    public void SetRect(BoundingRect2 a)
    {
        ArgumentGuard.ThrowIfNull(a, StringTable.GetLabel(-535592758));

        // The old rectangle is read before the write so its size can be compared afterwards.
        BoundingRect2 b = bven();
        bveh.araz(RectEntry, a.Source.czfz(false));

        if (a.Width() != b.Width() || a.Height() != b.Height())
            GetState().cjkv();
    }
    public void SetBounds(double a, double b, double c, double d) => SetRect(BoundingRect2.Create(a, b, c, d));
    /// <summary>
    /// Keeps the two values the current rectangle returns from adyy and adyz and replaces the size
    /// with width a and height b, going through SetRect so the state is invalidated when the size
    /// changes.
    /// </summary>
    public void SetBounds(double a, double b)
    {
        BoundingRect2 c = bven();
        SetRect(BoundingRect2.Create(c.adyy(), c.adyz(), new NonNegativeSize(a, b)));
    }
    /// <summary>
    /// Writes the rectangle without the size comparison in SetRect, so the state is not
    /// invalidated.
    /// </summary>
    private protected void SetRectRaw(BoundingRect2 a) => bveh.araz(RectEntry, a.Source.czfz(false));
    private protected abstract void SetRectCore(BoundingRect2 rect);

    public ElementBehavior Popup
    {
        // A null value stores null for the popup entry, because value?.GetDrawing() yields null.
        internal set => bveh.araz(PopupEntry, value?.GetDrawing());
    }

    private Value2 GetTitleValue() => EnumNames.cxds(bveh, TitleEntry);
    private void SetTitleValue(Value2 a) => bveh.araz(TitleEntry, a);
    internal string GetTitle() => GetTitleValue()?.ToString();
    internal void SetTitle(string a) => SetTitleValue(GlyphKey.CreateOrNull(a));

    /// <remarks>
    /// Given value can be <see langword="null"/> in order
    /// to set a random value.
    /// </remarks>
    internal void SetUniqueTitle(string a)
    {
        // With null input a new GUID string is used, which gives CopyPropertiesFrom a fresh title
        // for each copy instead of a duplicate.
        string a1 = a ?? System.Guid.NewGuid().ToString();

        SetTitle(a1);
    }

    /// <summary>
    /// Reports whether the annotation is drawn for target a. On return c tells whether NoRotate
    /// applies, d is the page (b if given, otherwise the page taken from the state), e is this
    /// annotation's rectangle and f is the page box from baqm. It returns false early for an empty
    /// rectangle, for Link, Popup and Projection types, and for a missing page or an empty page
    /// box.
    /// </summary>
    internal bool TryGetPrintArea(OutputTarget a, PdfPage b, out bool c, [NotNullWhen(true)] out PdfPage d, out BoundingRect2 e, [NotNullWhen(true)] out BoundingRect2 f)
    {
        c = false;
        e = bven();

        if (e.IsEmpty())
        {
            d = null;
            f = null;
            return false;
        }

        // These three types are excluded whatever their flags say.
        switch (GetAnnotationType())
        {
            case ValueType.Link:
            case ValueType.Popup:
            case ValueType.Projection:
                d = null;
                f = null;
                return false;
        }

        if (b is not null)
        {
            d = b;
        }
        else
        {
            // Without an explicit page, the state has to supply one; if its check fails, the
            // method stops before it asks for the page.
            CacheEntry i = GetState();
            if (!i.__na0cec93f10f28ed285046cd7())
            {
                d = null;
                f = null;
                return false;
            }

            d = i.cjkq();
        }

        if (d is null)
        {
            f = null;
            return false;
        }

        // f stays assigned even when the method then returns false for an empty page box.
        f = d.baqm();
        if (f.IsEmpty())
            return false;

        ilw g = bvfh();
        // Invisible suppresses only annotations whose type is the default ValueType value.
        if (FlagExtensions2.HasAllFlags(g, ilw.Invisible) && GetAnnotationType() == default)
            return false;

        // Hidden always suppresses drawing; otherwise a printer needs Print set and any other
        // target needs NoView clear. Example: flags Print plus NoView are drawn for the printer
        // but not for other targets.
        bool h = !FlagExtensions2.HasAllFlags(g, ilw.Hidden) && (a == OutputTarget.Printer ? FlagExtensions2.HasAllFlags(g, ilw.Print) : !FlagExtensions2.HasAllFlags(g, ilw.NoView));

        // NoRotate is reported only for drawn annotations; otherwise c stays false.
        if (h)
            c = FlagExtensions2.HasAllFlags(bvfh(), ilw.NoRotate);

        return h;
    }

    private protected bool IsHiddenOrNoView()
    {
        ilw a = bvfh();
        return FlagExtensions2.HasAllFlags(a, ilw.Hidden) || FlagExtensions2.HasAllFlags(a, ilw.NoView);
    }
    /// <summary>
    /// When a is false, both Hidden and NoView are cleared. When a is true, a printable annotation
    /// gets NoView instead of Hidden so it still prints, and a non-printable one gets Hidden.
    /// </summary>
    private protected void SetVisible(bool a)
    {
        ilw b = bvfh();
        if (!a)
        {
            b = FlagExtensions2.SetFlag(b, ilw.Hidden, false);
            b = FlagExtensions2.SetFlag(b, ilw.NoView, false);
        }
        else
        {
            if (FlagExtensions2.HasAllFlags(b, ilw.Print))
            {
                b = FlagExtensions2.SetFlag(b, ilw.Hidden, false);
                b = FlagExtensions2.SetFlag(b, ilw.NoView, true);
            }
            else
            {
                b = FlagExtensions2.SetFlag(b, ilw.Hidden, true);
                b = FlagExtensions2.SetFlag(b, ilw.NoView, false);
            }
        }
        SetFlags(b);
    }
    /// <summary>
    /// Hidden overrides Print, the same as in TryGetPrintArea.
    /// </summary>
    private protected bool IsPrintable()
    {
        ilw a = bvfh();
        return !FlagExtensions2.HasAllFlags(a, ilw.Hidden) && FlagExtensions2.HasAllFlags(a, ilw.Print);
    }
    /// <summary>
    /// Keeps Hidden and NoView consistent with Print: turning printing on converts Hidden into
    /// NoView, so the annotation prints but stays off other targets, and turning it off converts
    /// NoView into Hidden.
    /// </summary>
    private protected void SetPrintable(bool a)
    {
        ilw b = bvfh();
        b = FlagExtensions2.SetFlag(b, ilw.Print, a);

        if (a)
        {
            if (FlagExtensions2.HasAllFlags(b, ilw.Hidden))
            {
                b = FlagExtensions2.SetFlag(b, ilw.Hidden, false);
                b = FlagExtensions2.SetFlag(b, ilw.NoView, true);
            }
        }
        else if (FlagExtensions2.HasAllFlags(b, ilw.NoView))
        {
            b = FlagExtensions2.SetFlag(b, ilw.Hidden, true);
            b = FlagExtensions2.SetFlag(b, ilw.NoView, false);
        }
        SetFlags(b);
    }
    private protected bool IsReadOnly() => FlagExtensions2.HasAllFlags(bvfh(), ilw.ReadOnly);
    private protected void SetReadOnly(bool a) => SetFlags(FlagExtensions2.SetFlag(bvfh(), ilw.ReadOnly, a));
    public bool IsLocked() => FlagExtensions2.HasAllFlags(bvfh(), ilw.Locked);
    public void SetLocked(bool a) => SetFlags(FlagExtensions2.SetFlag(bvfh(), ilw.Locked, a));

    private protected virtual string GetName() => bveh.aray(NameEntry)?.ToString();
    private protected virtual void SetName(string a) => bveh.araz(NameEntry, GlyphKey.CreateOrNull(a));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal OptionalContentBase AttributeSet => OptionalContentBase.FromDrawing(bveh.aray(AttributeSetEntry) as PdfDictionary2);

    /// <summary>
    /// A zero flag set stores null for the Flags entry instead of the number 0.
    /// </summary>
    internal void SetFlags(ilw a) => bveh.araz(FlagsEntry, a != default ? CachedNumber.ValueOf((int)a) : null);
    public ahr GetCachedWrapper() => cachedWrapper ?? (cachedWrapper = new ahr(this));

    public CacheEntry GetState() => GetStateCore();
    private protected abstract CacheEntry GetStateCore();
    internal bool HasRectEntry() => bveh.ContainsKey(RectEntry.aapn());

    /// <summary>
    /// If the source annotation belongs to another document and czfa holds on its source, both
    /// sources go to czvs.bwmp. A title in the source gives this annotation a fresh random title
    /// instead of a copy. The flags are copied whole, and the state copies from the source state
    /// through cjli.
    /// </summary>
    internal virtual void CopyPropertiesFrom(AnnotationBase a)
    {
        dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd b = Document;
        if (!ReferenceEquals(b, a.Document) && a.Source.czfa())
            b.czvs.bwmp(a.Source, Source);

        if (a.GetTitleValue() is not null)
            SetUniqueTitle(null);

        SetFlags(a.bvfh());
        GetState().cjli(a.GetState());
    }
    internal void Invalidate() => GetState().cjkv();

    /// <summary>
    /// Stores the dictionary and sets its Parent back to this annotation.
    /// </summary>
    private protected AnnotationBase(PdfDictionary2 a)
        : base()
    {
        bveh = a;
        bveh.Parent = this;
    }

    internal abstract AnnotationBase CloneWithRect(BoundingRect2 rect);
}
