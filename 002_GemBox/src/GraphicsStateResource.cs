using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

/// <summary>
/// Represents a graphics state parameter dictionary for controlling selected aspects of the graphics state.
/// </summary>
internal sealed class GraphicsStateResource : PdfContentResource
{
    #region Fields

    private PdfDictionary source;

    #endregion

    #region GraphicsStateResource

    #region Info

    /// <summary>
    /// The line width entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor LineWidthKey = new(ResourceStrings.ResolveString(1898137714), PdfObjectType2.Number, 136, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);

    /// <summary>
    /// The line cap style entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor LineCapKey = new(ResourceStrings.ResolveString(1898137707), PdfObjectType2.Number, 136, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);

    /// <summary>
    /// The line join style entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor LineJoinKey = new(ResourceStrings.ResolveString(1898137756), PdfObjectType2.Number, 136, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);

    /// <summary>
    /// The miter limit entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor MiterLimitKey = new(ResourceStrings.ResolveString(1898359407), PdfObjectType2.Number, 136, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);

    /// <summary>
    /// The line dash pattern entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor DashPatternKey = new(ResourceStrings.ResolveString(1898417177), PdfObjectType2.Array, 136, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);

    /// <summary>
    /// The rendering intent entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor RenderingIntentKey = new(ResourceStrings.ResolveString(1898153039), PdfObjectType2.Name, 136, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);

    /// <summary>
    /// The overprint flag entry for stroking operations.
    /// </summary>
    internal static readonly PdfEntryDescriptor OverprintStrokeKey = new(ResourceStrings.ResolveString(1898137749), PdfObjectType2.Boolean, 137, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

    /// <summary>
    /// The overprint flag entry for nonstroking operations.
    /// </summary>
    internal static readonly PdfEntryDescriptor OverprintFillKey = new(ResourceStrings.ResolveString(1898137742), PdfObjectType2.Boolean, 137, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);

    /// <summary>
    /// The overprint mode entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor OverprintModeKey = new(ResourceStrings.ResolveString(1898137735), PdfObjectType2.Number, 137, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);

    /// <summary>
    /// The font and size entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor FontKey = new(ResourceStrings.ResolveString(1898424520), PdfObjectType2.Array, 137, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);

    /// <summary>
    /// The black-generation function entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor BlackGenerationKey = new(ResourceStrings.ResolveString(1898153011), (PdfObjectType2)192, 137, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

    /// <summary>
    /// The black-generation function entry that may also hold a default value.
    /// </summary>
    internal static readonly PdfEntryDescriptor BlackGenerationDefaultKey = new(ResourceStrings.ResolveString(1898137785), (PdfObjectType2)200, 137, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);

    /// <summary>
    /// The undercolor-removal function entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor UndercolorRemovalKey = new(ResourceStrings.ResolveString(1898137779), (PdfObjectType2)192, 137, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

    /// <summary>
    /// The undercolor-removal function entry that may also hold a default value.
    /// </summary>
    internal static readonly PdfEntryDescriptor UndercolorRemovalDefaultKey = new(ResourceStrings.ResolveString(1898137765), (PdfObjectType2)200, 137, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);

    /// <summary>
    /// The transfer function entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor TransferFunctionKey = new(ResourceStrings.ResolveString(1898137816), (PdfObjectType2)232, 137, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

    /// <summary>
    /// The transfer function entry that may also hold a default value.
    /// </summary>
    internal static readonly PdfEntryDescriptor TransferFunctionDefaultKey = new(ResourceStrings.ResolveString(1898137809), (PdfObjectType2)232, 137, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);

    /// <summary>
    /// The halftone entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor HalftoneKey = new(ResourceStrings.ResolveString(1898137803), (PdfObjectType2)200, 137, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

    /// <summary>
    /// The flatness tolerance entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor FlatnessKey = new(ResourceStrings.ResolveString(1898137852), PdfObjectType2.Number, 137, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);

    /// <summary>
    /// The smoothness tolerance entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor SmoothnessKey = new(ResourceStrings.ResolveString(1898137845), PdfObjectType2.Number, 137, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);

    /// <summary>
    /// The stroke adjustment flag entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor StrokeAdjustmentKey = new(ResourceStrings.ResolveString(1898137838), PdfObjectType2.Boolean, 138, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

    /// <summary>
    /// The soft mask entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor SoftMaskKey = new(ResourceStrings.ResolveString(1898297788), (PdfObjectType2)40, 138, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);

    /// <summary>
    /// The soft mask source entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor SoftMaskSourceKey = new(ResourceStrings.ResolveString(1898137831), (PdfObjectType2)72, 138, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);

    /// <summary>
    /// The alpha constant entry for stroking operations.
    /// </summary>
    internal static readonly PdfEntryDescriptor StrokeAlphaKey = new(ResourceStrings.ResolveString(1898153924), PdfObjectType2.Number, 138, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);

    /// <summary>
    /// The alpha constant entry for nonstroking operations.
    /// </summary>
    internal static readonly PdfEntryDescriptor FillAlphaKey = new(ResourceStrings.ResolveString(1898305498), PdfObjectType2.Number, 138, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);

    /// <summary>
    /// The alpha source flag entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor AlphaIsShapeKey = new(ResourceStrings.ResolveString(1898137883), PdfObjectType2.Boolean, 138, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);

    /// <summary>
    /// The text knockout flag entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor TextKnockoutKey = new(ResourceStrings.ResolveString(1898137869), PdfObjectType2.Boolean, 138, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);

    /// <summary>
    /// The blend mode entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor BlendModeKey = new(ResourceStrings.ResolveString(1898137862), PdfObjectType2.Name, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, null);

    /// <summary>
    /// The origin entry.
    /// </summary>
    internal static readonly PdfEntryDescriptor OriginKey = new(ResourceStrings.ResolveString(1898137907), PdfObjectType2.Array, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, null);

    /// <summary>
    /// These ten keys are the entries that HasKnownEntries looks for and that Clone leaves out.
    /// Adding a key here changes both behaviours at once. The map is keyed by PdfName, so two
    /// descriptors that resolve to the same name would make ToDictionary throw during static
    /// initialisation.
    /// </summary>
    private static readonly Dictionary<PdfName, PdfEntryDescriptor> blendBackdropInfoMap = new[]
        {
            RenderingIntentKey,
            BlackGenerationKey,
            BlackGenerationDefaultKey,
            UndercolorRemovalKey,
            UndercolorRemovalDefaultKey,
            TransferFunctionKey,
            TransferFunctionDefaultKey,
            HalftoneKey,
            BlendModeKey,
            OriginKey,
        }
        .ToDictionary(a => a.GetPdfName());

    /// <summary>
    /// This is cached once so callers can compare a blend mode name against Normal without
    /// converting the enum each time.
    /// </summary>
    internal static readonly PdfName BlendModeNormal = EnumHelper.Convert(PdfBlendMode.Normal);

    /// <summary>
    /// The factory is registered in the static constructor so that a generic dictionary can be
    /// wrapped as this type. It runs before any member of this class is first used.
    /// </summary>
    static GraphicsStateResource() => PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<GraphicsStateResource>(a => new GraphicsStateResource(a)));

    /// <summary>
    /// Wrapping binds both ways: the wrapper holds the dictionary, and the dictionary's State
    /// points back to the wrapper. FromDictionary relies on that back-pointer to hand out the same
    /// wrapper again instead of creating a second one.
    /// </summary>
    private GraphicsStateResource(PdfDictionary source)
    {
        this.source = source;
        // This overwrites any State already on the dictionary. Constructing a second wrapper for
        // the same dictionary therefore takes the back-pointer away from the first one.
        this.source.State = this;
    }

    internal override PdfBasicCollection Source => this.source;

    #endregion

    #region Methods

    /// <summary>
    /// Every getter and setter works directly on this dictionary, so changes show up immediately in
    /// the written PDF object.
    /// </summary>
    internal override PdfDictionary GetDictionary() => this.source;

    internal override PdfObjectType GetState2() => PdfObjectExtensions.GetFlagValue(this, false, PdfObjectType.ExtGState);

    internal override void SetState2(PdfObjectType value) => PdfObjectExtensions.SetFlagValue(this, value, false, PdfObjectType.ExtGState);

    /// <summary>
    /// The new wrapper starts from an empty dictionary, so every property reads as null until it is
    /// set.
    /// </summary>
    internal static GraphicsStateResource Create() => new(PdfDictionary.Create());

    /// <summary>
    /// An existing wrapper is reused when the dictionary already has one. The cast throws if State
    /// holds some other kind of object.
    /// </summary>
    private static GraphicsStateResource FromDictionary(PdfDictionary dictionary) =>
        dictionary.State is { } state
        ? (GraphicsStateResource)state
        : new(dictionary);

    /// <summary>
    /// This is true as soon as any one of the ten mapped entries is present. Entries outside the
    /// map, such as line width or alpha, do not count.
    /// </summary>
    internal bool HasKnownEntries()
    {
        return blendBackdropInfoMap.Values.Any(a => this.source.GetEntry(a) != null);
    }

    /// <summary>
    /// The copy keeps only the entries whose key is not in the mapped set. Rendering intent, the
    /// colour functions, halftone, blend mode and origin are therefore dropped from the clone.
    /// Values are passed through the identity selector.
    /// </summary>
    internal GraphicsStateResource Clone() => new(this.source.CloneInternal(a => a, key => !blendBackdropInfoMap.ContainsKey(key)));

    /// <summary>
    /// Gets or sets the line width, which specifies the thickness of the line used to stroke a path.
    /// </summary>
    public double? LineWidth
    {
        // The getter returns null when the entry is absent. If the entry is not a PdfNumber, the
        // cast throws.
        get => ((PdfNumber?)this.source.GetEntry(LineWidthKey))?.Value;
        set => this.source.SetEntry(LineWidthKey, PdfNumber.Create(value));
    }

    /// <summary>
    /// Sets the line cap style, which specifies the shape to be used at the ends of open subpaths when stroking a path.
    /// </summary>
    public PdfLineCap? LineCap
    {
        // A null value passes a null object to SetEntry instead of an integer. Otherwise the
        // enum's numeric value is written as an integer.
        set => this.source.SetEntry(LineCapKey, value.HasValue ? PdfInteger.Create((int)value.Value) : null);
    }

    /// <summary>
    /// Sets the line join style, which specifies the shape to be used at the corners of stroked paths.
    /// </summary>
    public PdfLineJoin? LineJoin
    {
        set => this.source.SetEntry(LineJoinKey, value.HasValue ? PdfInteger.Create((int)value.Value) : null);
    }

    /// <summary>
    /// Gets or sets the miter limit.
    /// </summary>
    public double? MiterLimit
    {
        get => ((PdfNumber?)this.source.GetEntry(MiterLimitKey))?.Value;
        set => this.source.SetEntry(MiterLimitKey, PdfNumber.Create(value));
    }

    /// <summary>
    /// Gets or sets the line dash pattern using <see cref="PdfLineDashPattern"/>.
    /// </summary>
    public PdfLineDashPattern? DashPattern
    {
        // The entry is read as a two-element array: a dash array followed by a phase number. Each
        // element is resolved first, so indirect references are accepted. A shorter or differently
        // typed array throws.
        get => (PdfArray?)this.source.GetEntry(DashPatternKey) is { } array
             ? PdfLineDashPattern.Create((PdfArray)array[0].ResolveDirect()!, ((PdfNumber)array[1].ResolveDirect()!).Value)
             : null;

        // The setter writes the same two-element layout that the getter reads. Keep the element
        // order in step with the getter.
        set
        {
            PdfArray? array = null;

            if (value.HasValue)
            {
                var dashPattern = value.GetValueOrDefault();
                array = PdfArray.Create(2);
                // When the pattern has no dash array, an empty array is written instead. This
                // keeps the entry at two elements, so the getter's indexing still works.
                array.Add(dashPattern.ToPdfArray() ?? PdfArray.Create());
                array.Add(PdfNumber.Create(dashPattern.Phase));
            }

            this.source.SetEntry(DashPatternKey, array);
        }
    }

    /// <summary>
    /// Gets or sets the rendering intent.
    /// </summary>
    public PdfObjectKey? RenderingIntent
    {
        // The stored name is wrapped in a PdfObjectKey. The setter reverses this by resolving the
        // key back to a name.
        get => (PdfName?)this.source.GetEntry(RenderingIntentKey) is { } name
             ? new PdfObjectKey(name)
             : null;

        set => this.source.SetEntry(RenderingIntentKey, value?.ResolveName());
    }

    /// <summary>
    /// Gets or sets the overprint flag for stroking operations.
    /// </summary>
    public bool? OverprintStroke
    {
        get => ((PdfBoolean?)this.source.GetEntry(OverprintStrokeKey))?.Value;
        set => this.source.SetEntry(OverprintStrokeKey, PdfBoolean.FromBool(value));
    }

    /// <summary>
    /// Gets or sets the overprint flag for nonstroking operations.
    /// </summary>
    public bool? OverprintFill
    {
        get => ((PdfBoolean?)this.source.GetEntry(OverprintFillKey))?.Value;
        set => this.source.SetEntry(OverprintFillKey, PdfBoolean.FromBool(value));
    }

    /// <summary>
    /// Sets the overprint mode.
    /// </summary>
    public int? OverprintMode
    {
        // This setter has no matching getter, and the same holds for LineCap and LineJoin. These
        // values can only be written through this type.
        set => this.source.SetEntry(OverprintModeKey, PdfInteger.Create(value));
    }

    /// <summary>
    /// Gets the font and the size.
    /// </summary>
    /// <param name="font">The font or <c>null</c> if no font is set.</param>
    /// <param name="size">The font size or <see cref="double.NaN"/> if no font is set.</param>
    /// <returns><c>true</c> if the font is set; otherwise, <c>false</c>.</returns>
    public bool Font(out PdfBasicFont? font, out double size)
    {
        // The first element must be an indirect object that holds the font dictionary. Unlike
        // DashPattern, a direct dictionary there causes an invalid cast rather than being
        // resolved.
        if ((PdfArray?)this.source.GetEntry(FontKey) is { } array)
        {
            font = PdfBasicFont.UnsafeFromDictionary((PdfDictionary)((PdfIndirectObject)array[0]).Value!);
            size = ((PdfNumber)array[1].ResolveDirect()!).Value;
            return true;
        }

        // NaN marks a missing size, so that a real size of zero is not mistaken for the absence of
        // a font.
        font = null;
        size = double.NaN;
        return false;
    }

    /// <summary>
    /// Sets the font and the size.
    /// </summary>
    /// <param name="font">The font or <c>null</c> to remove the font.</param>
    /// <param name="size">The font size.</param>
    public void Font(PdfBasicFont? font, double size)
    {
        PdfArray? array = null;

        if (font != null)
        {
            array = PdfArray.Create(2);
            // The font's existing indirect object is reused when there is one. Otherwise a new one
            // is created, so the getter's indirect-object cast holds for arrays written here.
            array.Add(font.GetDictionary().Indirect ?? PdfIndirectObject.Create(font.GetDictionary()));
            array.Add(PdfNumber.Create(size));
        }

        // A null font passes a null array, and the size argument is then ignored.
        this.source.SetEntry(FontKey, array);
    }

    /// <summary>
    /// Gets or sets the black-generation function.
    /// </summary>
    public PdfBasicContainer? BlackGeneration
    {
        get => (PdfBasicContainer?)this.source.GetEntry(BlackGenerationKey);
        // This setter stores a writable form of the container through GetWritable(false). The
        // sibling setters instead store the value's resolved container.
        set => this.source.SetEntry(BlackGenerationKey, value?.GetWritable(false));
    }

    /// <summary>
    /// Gets or sets the black-generation function or its default value.
    /// </summary>
    public PdfBasicObject? BlackGenerationDefault
    {
        get => this.source.GetEntry(BlackGenerationDefaultKey);
        // Any PdfBasicObject is accepted here and reduced to its resolved container before it is
        // stored.
        set => this.source.SetEntry(BlackGenerationDefaultKey, value?.ResolveContainer());
    }

    /// <summary>
    /// Gets or sets the undercolor-removal function.
    /// </summary>
    public PdfBasicContainer? UndercolorRemoval
    {
        get => (PdfBasicContainer?)this.source.GetEntry(UndercolorRemovalKey);
        set => this.source.SetEntry(UndercolorRemovalKey, value?.GetWritable(false));
    }

    /// <summary>
    /// Gets or sets the undercolor-removal function or its default value.
    /// </summary>
    public PdfBasicObject? UndercolorRemovalDefault
    {
        get => this.source.GetEntry(UndercolorRemovalDefaultKey);
        set => this.source.SetEntry(UndercolorRemovalDefaultKey, value?.ResolveContainer());
    }

    /// <summary>
    /// Gets or sets the transfer function.
    /// </summary>
    public PdfBasicObject? TransferFunction
    {
        get => this.source.GetEntry(TransferFunctionKey);
        set => this.source.SetEntry(TransferFunctionKey, value?.ResolveContainer());
    }

    /// <summary>
    /// Gets or sets the transfer function or its default value.
    /// </summary>
    public PdfBasicObject? TransferFunctionDefault
    {
        get => this.source.GetEntry(TransferFunctionDefaultKey);
        set => this.source.SetEntry(TransferFunctionDefaultKey, value?.ResolveContainer());
    }

    /// <summary>
    /// Gets or sets the halftone.
    /// </summary>
    public PdfBasicObject? Halftone
    {
        get => this.source.GetEntry(HalftoneKey);
        set => this.source.SetEntry(HalftoneKey, value?.ResolveContainer());
    }

    /// <summary>
    /// Gets or sets the flatness tolerance.
    /// </summary>
    public double? Flatness
    {
        get => ((PdfNumber?)this.source.GetEntry(FlatnessKey))?.Value;
        set => this.source.SetEntry(FlatnessKey, PdfNumber.Create(value));
    }

    /// <summary>
    /// Gets or sets the smoothness tolerance.
    /// </summary>
    public double? Smoothness
    {
        get => ((PdfNumber?)this.source.GetEntry(SmoothnessKey))?.Value;
        set => this.source.SetEntry(SmoothnessKey, PdfNumber.Create(value));
    }

    /// <summary>
    /// Gets or sets the stroke adjustment flag.
    /// </summary>
    public bool? StrokeAdjustment
    {
        get => ((PdfBoolean?)this.source.GetEntry(StrokeAdjustmentKey))?.Value;
        set => this.source.SetEntry(StrokeAdjustmentKey, PdfBoolean.FromBool(value));
    }

    /// <summary>
    /// Gets or sets the soft mask.
    /// </summary>
    public PdfBasicObject? SoftMask
    {
        get => this.source.GetEntry(SoftMaskKey);
        set => this.source.SetEntry(SoftMaskKey, value?.ResolveContainer());
    }

    /// <summary>
    /// Gets the soft mask source.
    /// </summary>
    /// <returns>The soft mask source object.</returns>
    public PdfBasicObject? SoftMaskSource() => this.source.GetEntry(SoftMaskSourceKey);

    /// <summary>
    /// Sets the soft mask source.
    /// </summary>
    /// <param name="value">The soft mask source object or <c>null</c> to remove it.</param>
    public void SoftMaskSource(PdfBasicObject? value) => this.source.SetEntry(SoftMaskSourceKey, value?.ResolveContainer());

    /// <summary>
    /// Sets the soft mask source from the specified soft mask.
    /// </summary>
    /// <param name="softMask">The soft mask or <c>null</c> to remove the soft mask source.</param>
    public void SoftMaskSource(SoftMask? softMask) => this.SoftMaskSource(softMask?.GetDictionary());

    /// <summary>
    /// Gets or sets the alpha constant for stroking operations.
    /// </summary>
    public double? StrokeAlpha
    {
        get => ((PdfNumber?)this.source.GetEntry(StrokeAlphaKey))?.Value;
        set => this.source.SetEntry(StrokeAlphaKey, PdfNumber.Create(value));
    }

    /// <summary>
    /// Gets or sets the alpha constant for nonstroking operations.
    /// </summary>
    public double? FillAlpha
    {
        get => ((PdfNumber?)this.source.GetEntry(FillAlphaKey))?.Value;
        set => this.source.SetEntry(FillAlphaKey, PdfNumber.Create(value));
    }

    /// <summary>
    /// Gets or sets the alpha source flag, which specifies whether the soft mask and alpha constant
    /// are interpreted as shape values (<c>true</c>) or opacity values (<c>false</c>).
    /// </summary>
    public bool? AlphaIsShape
    {
        get => ((PdfBoolean?)this.source.GetEntry(AlphaIsShapeKey))?.Value;
        set => this.source.SetEntry(AlphaIsShapeKey, PdfBoolean.FromBool(value));
    }

    /// <summary>
    /// Gets or sets the text knockout flag.
    /// </summary>
    public bool? TextKnockout
    {
        get => ((PdfBoolean?)this.source.GetEntry(TextKnockoutKey))?.Value;
        set => this.source.SetEntry(TextKnockoutKey, PdfBoolean.FromBool(value));
    }

    /// <summary>
    /// Gets or sets the blend mode name.
    /// </summary>
    public PdfName? BlendMode
    {
        get => (PdfName?)this.source.GetEntry(BlendModeKey);
        set => this.source.SetEntry(BlendModeKey, value);
    }

    /// <summary>
    /// Gets or sets the origin.
    /// </summary>
    public PdfPoint? Origin
    {
        // The elements are cast without being resolved, unlike DashPattern. An indirect reference
        // in the array therefore throws.
        get => (PdfArray?)this.source.GetEntry(OriginKey) is { } array
             ? new(((PdfNumber)array[0]).Value, ((PdfNumber)array[1]).Value)
             : null;

        set
        {
            PdfArray? array = null;

            if (value.HasValue)
            {
                array = PdfArray.Create(2);
                // X is written first and Y second, matching the order in which the getter reads
                // them.
                array.Add(PdfNumber.Create(value.GetValueOrDefault().X));
                array.Add(PdfNumber.Create(value.GetValueOrDefault().Y));
            }

            this.source.SetEntry(OriginKey, array);
        }
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Copying into another document goes through ResolveFor, so there is a single attachment path
    /// for both uses.
    /// </summary>
    private protected sealed override PdfContentResource? CloneForDocument(PdfDocument document) => this.ResolveFor(document);

    internal GraphicsStateResource ResolveFor(PdfDocument document)
    {
        // When the dictionary is attached to the target document, the result is wrapped through
        // FromDictionary so that any existing wrapper is reused. When attaching fails, this same
        // instance is returned unchanged.
        if (PdfContentResource.TryAttach(this.source, document, true, out var attached))
        {
            return FromDictionary((PdfDictionary)attached);
        }

        return this;
    }

    #endregion

    #endregion
}
