internal sealed partial class AcroFormField : AnnotationBase
{
    /// <summary>
    /// Describes one optional array-typed key from PDF 1.5, and both SetSource and SetTarget write
    /// through this same descriptor.
    /// </summary>
    private static readonly PdfKeyDescriptor defaultDefinition;

    private ShapeAnnotation stateProvider;
    private readonly AnnotationFlagKind kind;

    static AcroFormField()
    {
        defaultDefinition = new PdfKeyDescriptor(ResourceStrings.GetString(-1865336337), PdfObjectType2.Array, 410, PdfVersion.PDF_1_5, PdfRequirement.Optional, default(PdfRequirement?));
        // Registers a factory so that a parsed dictionary becomes an AcroFormField whose kind is
        // read from that dictionary.
        DataSource2.Register(TypeFactory.Create<AcroFormField>(dictionary => new AcroFormField(dictionary, Annotation.ReadKind(dictionary))));
    }

    private AcroFormField(PdfDictionary dictionary, AnnotationFlagKind kind)
        : base(dictionary)
    {
        this.kind = kind;
    }

    /// <summary>
    /// The kind is both cached in the readonly field, which GetKind returns, and written into the
    /// new dictionary by SetKind, after which Initialize stores the rectangle.
    /// </summary>
    internal static AcroFormField Create(BoundingBox2 source, AnnotationFlagKind kind)
    {
        var field = new AcroFormField(PdfDictionary.Create(), kind);
        field.SetKind(kind);
        field.Initialize(source);
        return field;
    }

    private protected override void Initialize(BoundingBox2 source)
    {
        SetRectangle(source);
    }

    public override AnnotationFlagKind GetKind()
    {
        return kind;
    }

    public ShapeAnnotation GetOrCreateStateProvider()
    {
        // Created on the first call and reused afterwards, so GetActionCore and other callers
        // share one ShapeAnnotation per field.
        return stateProvider ?? (stateProvider = new ShapeAnnotation(this));
    }

    private protected override AnnotationBase2 GetActionCore()
    {
        return GetOrCreateStateProvider();
    }

    public string GetName()
    {
        return GetNameCore();
    }

    public void SetName(string name)
    {
        SetNameCore(name);
    }

    public void SetSource(BoundingBox2 source)
    {
        // Stored as an inheritable value; a null source passes null instead of a converted PDF
        // object.
        PropertyStore.SetInheritableValue(defaultDefinition, source != null ? source.Source.ToPdfObject(false) : null);
    }

    public void SetTarget(DoubleVector4 target)
    {
        SetValue(defaultDefinition, target, false);
    }

    internal override Annotation CreateFrom(BoundingBox2 source)
    {
        return Create(source, GetKind());
    }

    internal override void CopyFrom(Annotation source)
    {
        base.CopyFrom(source);
        // The cast requires source to be an AcroFormField and throws InvalidCastException
        // otherwise. Name and target are copied after the base members.
        CopyFrom((AcroFormField)source);
    }

    private void CopyFrom(AcroFormField source)
    {
        SetName(source.GetName());
        SetTarget(source.GetTarget());
    }
}
