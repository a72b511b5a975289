internal sealed partial class LinkedDescriptor : DescriptorBase, IDescriptor {
    /// <summary>
    /// The child collection is created once, with this descriptor as its owner, and Children
    /// returns that same instance on every call.
    /// </summary>
    public LinkedDescriptor() {
        children = new ChildCollection(this);
    }
    public ChildCollection Children() {
        return children;
    }
    public string Title() {
        return title;
    }
    public void Title(string value) {
        title = value;
    }
    public SourceReference Source() {
        return source;
    }
    public void Source(SourceReference value) {
        source = value;
    }
    public string Description() {
        return description;
    }
    public void Description(string value) {
        description = value;
    }
}
