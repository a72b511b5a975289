/*
 * Wraps a PDF sound annotation dictionary. Three entry descriptors name its keys, and the static
 * constructor registers a factory so that matching dictionaries are wrapped as PdfSoundAnnotation
 * instances. Create builds a fresh dictionary, then sets its annotation type and rectangle. When
 * one annotation is copied onto another, the base state is copied first, then the contents, the
 * sound stream and the icon name.
 */
using GemBox.Pdf;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

internal sealed class PdfSoundAnnotation : PdfMarkupAnnotation
{
    private static readonly PdfEntryDescriptor soundDataMap = new(ResourceStrings.ResolveString(1898164860), PdfObjectType2.Stream, 415, PdfVersion.PDF_1_0, PdfRequirement.Required, default(PdfRequirement?));
    private static readonly PdfEntryDescriptor nameDataMap = new(ResourceStrings.ResolveString(1898283251), PdfObjectType2.Name, 415, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    private static readonly PdfEntryDescriptor numberDataMap = new(ResourceStrings.ResolveString(1898421578), PdfObjectType2.Number, 514, PdfVersion.PDF_1_0, PdfRequirement.Required, default(PdfRequirement?));

    private SoundAppearance soundAppearance;

    static PdfSoundAnnotation()
    {
        PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfSoundAnnotation>(dictionary => new PdfSoundAnnotation(dictionary)));
    }

    private PdfSoundAnnotation(PdfDictionary objectDictionary) : base(objectDictionary)
    {
    }

    internal static PdfSoundAnnotation Create(PdfRectangle rectangle)
    {
        var soundAnnotation = new PdfSoundAnnotation(PdfDictionary.Create());
        soundAnnotation.Initialize(rectangle);
        return soundAnnotation;
    }

    private protected override void Initialize(PdfRectangle rectangle)
    {
        bkit(PdfAnnotationType.Sound);
        bkiv(rectangle);
    }

    public override PdfAnnotationType AnnotationType => PdfAnnotationType.Sound;

    /// <summary>
    /// The appearance object is created on first request and reused afterwards.
    /// </summary>
    public SoundAppearance GetAppearance() => soundAppearance ??= new SoundAppearance(this);

    private protected override PdfAppearance GetAppearanceOverride() => this.GetAppearance();

    public string GetContents2() => this.GetContents();

    public void SetContents(string value) => this.__n77a54e0ae62393edacf53bee(value);

    internal PdfStream GetSound() => (PdfStream)(object)bkip.GetEntry(soundDataMap);

    /// <summary>
    /// The sound is stored through its indirect form, so the entry refers to the stream rather than
    /// embedding it.
    /// </summary>
    internal void SetSound(PdfStream value) => bkip.SetEntry(soundDataMap, value?.GetIndirect());

    /// <summary>
    /// Sound is passed as null instead of a name; every other kind is converted by EnumHelper.ayvo.
    /// </summary>
    internal void SetIcon(SoundIconKind icon) => bkip.SetEntry(nameDataMap, icon != SoundIconKind.Sound ? EnumHelper.ayvo(icon) : null);

    internal override PdfAnnotation __n27bdad41d2f2891dbea46bf5(PdfRectangle rectangle) => Create(rectangle);

    internal override void __ncaf6871856fb0d02e2b1ec52(PdfAnnotation source)
    {
        base.__ncaf6871856fb0d02e2b1ec52(source);
        this.CopyFrom((PdfSoundAnnotation)source);
    }

    private void CopyFrom(PdfSoundAnnotation soundAnnotation)
    {
        this.SetContents(soundAnnotation.GetContents2());

        var source = soundAnnotation.GetSound();

        // When both annotations share the same bqzi, the existing stream is reused through
        // GetWritable(true); otherwise it is brought across with bqzi.bozk.aebx. In the first
        // branch, a null source gives null through the ?. operator.
        if (ReferenceEquals(bqzi, soundAnnotation.bqzi))
        {
            this.SetSound((PdfStream)(object)source?.GetWritable(true));
        }
        else
        {
            this.SetSound((PdfStream)(object)bqzi.bozk.aebx((PdfBasicContainer)source));
        }

        // The icon entry is copied as its raw value, without going through SetIcon.
        this.bkip.SetEntry(nameDataMap, soundAnnotation.bkip.GetEntry(nameDataMap));
    }
}
