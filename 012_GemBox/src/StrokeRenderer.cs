/// <summary>
/// Bundles the resources a stroke rendering step works with: nine values given to the constructor,
/// each with its own getter and setter, plus eight more resources exposed as auto-properties. It
/// holds no logic of its own, and every accessor only reads or writes its field. Whatever uses an
/// instance therefore sees exactly the objects that were last set.
/// </summary>
internal sealed class StrokeRenderer : apr
{
    private ResourceKind02 source;
    private ResourceKind03 options;
    private HorizontalHeaderTable surface;
    private ResourceKind05 brushes;
    private ResourceKind08 pens;
    private ResourceKind01 geometry;
    private Os2Table transform;
    private ResourceKind21 clipper;
    private IRecordCollection context;

    /// <summary>
    /// Every argument is routed through its setter rather than assigned to the field directly; no
    /// setter checks for null, so null resources are stored as given.
    /// </summary>
    public StrokeRenderer(ResourceKind02 source, ResourceKind03 options, HorizontalHeaderTable surface, ResourceKind05 brushes, ResourceKind08 pens, ResourceKind01 geometry, Os2Table transform, ResourceKind21 clipper, IRecordCollection context)
    {
        SetSource(source);
        SetOptions(options);
        SetSurface(surface);
        SetBrushes(brushes);
        SetPens(pens);
        SetGeometry(geometry);
        SetTransform(transform);
        SetClipper(clipper);
        SetContext(context);
    }

    public ResourceKind02 GetSource()
    {
        return source;
    }

    public void SetSource(ResourceKind02 value)
    {
        source = value;
    }

    public ResourceKind03 GetOptions()
    {
        return options;
    }

    public void SetOptions(ResourceKind03 value)
    {
        options = value;
    }

    public HorizontalHeaderTable GetSurface()
    {
        return surface;
    }

    public void SetSurface(HorizontalHeaderTable value)
    {
        surface = value;
    }

    public ResourceKind05 GetBrushes()
    {
        return brushes;
    }

    public void SetBrushes(ResourceKind05 value)
    {
        brushes = value;
    }

    public ResourceKind08 GetPens()
    {
        return pens;
    }

    public void SetPens(ResourceKind08 value)
    {
        pens = value;
    }

    public ResourceKind01 GetGeometry()
    {
        return geometry;
    }

    public void SetGeometry(ResourceKind01 value)
    {
        geometry = value;
    }

    public Os2Table GetTransform()
    {
        return transform;
    }

    public void SetTransform(Os2Table value)
    {
        transform = value;
    }

    public ResourceKind21 GetClipper()
    {
        return clipper;
    }

    public void SetClipper(ResourceKind21 value)
    {
        clipper = value;
    }

    /// <summary>
    /// The constructor does not set these eight properties, so they keep their default values until
    /// assigned.
    /// </summary>
    public ResourceKind20 Surface { get; set; }

    public Input Layout { get; set; }

    public Frame2 Measure { get; set; }

    public ResourceKind13 Geometry { get; set; }

    public ClassLookupTable Clip { get; set; }

    public ResourceKind12 Shader { get; set; }

    public FontTableHeader Style { get; set; }

    public ResourceKind07 Bounds { get; set; }

    public IRecordCollection GetContext()
    {
        return context;
    }

    public void SetContext(IRecordCollection value)
    {
        context = value;
    }
}
