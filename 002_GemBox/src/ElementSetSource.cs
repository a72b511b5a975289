internal sealed partial class ElementSetSource : RenderState, ElementGroup {
    public ElementSetSource() {
        // The collection is built once with this object as its owner, and Elements returns this
        // same instance every time.
        elementStore = new ContentCollection(this);
    }
    public ContentCollection Elements {
        get {
            return elementStore;
        }
    }
    public override FloatingObject CreateNode() {
        return new ElementSnapshot(this);
    }
}
