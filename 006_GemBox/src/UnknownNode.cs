/// <summary>
/// A form field of kind Unknown, built from a PDF dictionary, that registers its factory with
/// DataSource2 when the type is first initialised. It creates its behaviour lazily and returns no
/// annotation from bounds.
/// </summary>
internal sealed class UnknownNode : FormFieldBase
{
    private UnknownBehavior behavior;

    static UnknownNode()
    {
        DataSource2.Register(TypeFactory.Create<UnknownNode>(dictionary => new UnknownNode(dictionary)));
    }

    internal UnknownNode(PdfDictionary dictionary)
        : base(dictionary)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override ControlKind GetFieldReference()
    {
        return ControlKind.Unknown;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private protected override AnnotationBase2 GetActionCore()
    {
        // Created on first call and reused afterwards.
        return behavior ?? (behavior = new UnknownBehavior(this));
    }

    internal override Annotation CreateFrom(BoundingBox2 bounds)
    {
        return null;
    }
}
