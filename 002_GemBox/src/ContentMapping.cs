/// <summary>
/// Holds a ByteOrder source and a TiffFormat target behind get/set methods. Clone builds a new
/// instance through the private copy constructor, which sets the source from the original.
/// </summary>
internal sealed class ContentMapping : CloneableBase {
    private ByteOrder sourceObject;
    private TiffFormat targetObject;
    public ContentMapping() {
    }
    private ContentMapping(ContentMapping other) {
        SetSourceObject(other.GetSourceObject());
    }
    public ByteOrder GetSourceObject() {
        return sourceObject;
    }
    public void SetSourceObject(ByteOrder value) {
        sourceObject = value;
    }
    public TiffFormat GetTargetObject() {
        return targetObject;
    }
    public void SetTargetObject(TiffFormat value) {
        targetObject = value;
    }
    public CloneableBase Clone() {
        return new ContentMapping(this);
    }
}
