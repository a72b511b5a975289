internal sealed partial class ShapeSource : FormFieldBase {
    static ShapeSource()
    {
        ScriptSourceEntry = new VersionedName(StringTable.bvwc(-1060955531), PdfObjectType.Array, 0x19A, PdfVersion.PDF_1_5, ReferenceFlags.Optional, null);
        // The registered factory passes each storage through hie.bnfh to obtain the owner flags
        // before constructing.
        ObjectSource.tnn(PdfObjectFactory.ForDictionary<ShapeSource>(storage => new ShapeSource(storage, hie.bnfh(storage))));
    }

    private ShapeSource(PdfDictionary storage, AnnotationFlags context) : base(storage)
    {
        owner = context;
    }

    /// <summary>
    /// bnfg receives the flags on the new dictionary before ConfigureAction hands the bounds to
    /// bnfl.
    /// </summary>
    internal static ShapeSource Create(BoundingBox3 bounds, AnnotationFlags context)
    {
        ShapeSource shape = new ShapeSource(PdfDictionary.bika(), context);
        shape.bnfg(context);
        shape.ConfigureAction(bounds);
        return shape;
    }

    private protected override void ConfigureAction(BoundingBox3 bounds)
    {
        bnfl(bounds);
    }

    /// <inheritdoc />
    public override AnnotationFlags Owner
    {
        get
        {
            return owner;
        }
    }

    public ShapeAnnotation GetScriptHolder()
    {
        // Created on first request and then cached, so later calls and GetHolder return the same
        // ShapeAnnotation.
        return scriptHolder ?? (scriptHolder = new ShapeAnnotation(this));
    }

    /// <inheritdoc />
    private protected override ShapeElementBase GetHolder()
    {
        return GetScriptHolder();
    }

    public string GetSource()
    {
        return __n8ebc5113a68f9ad1d30e21a2();
    }

    public void SetSource(string source)
    {
        __nac5fdbe859456395f58d9918(source);
    }

    public void SetSourceFrom(BoundingBox3 bounds)
    {
        // A null bounds passes null for the script-source entry instead of a stored value.
        bnfc.bikz(ScriptSourceEntry, bounds != null ? bounds.Source.blgy(false) : null);
    }

    public void SetScriptValue(cqy value)
    {
        bqwh(ScriptSourceEntry, value, false);
    }

    /// <inheritdoc />
    internal override hie CreateRelated(BoundingBox3 bounds)
    {
        // The related object inherits this object's owner flags.
        return Create(bounds, Owner);
    }

    /// <inheritdoc />
    internal override void CopyFrom(hie source)
    {
        base.CopyFrom(source);
        // Base fields are copied first, then the source string and the script value. The cast
        // throws InvalidCastException when source is not a ShapeSource.
        CopyFrom((ShapeSource) source);
    }

    private void CopyFrom(ShapeSource source)
    {
        SetSource(source.GetSource());
        SetScriptValue(source.bplp());
    }
}
