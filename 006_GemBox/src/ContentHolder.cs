internal sealed partial class ContentHolder : ContentSource, IHasRoot, IHasFormat {
    /// <summary>
    /// Both collections are created here with the holder passed in, so they exist before any other
    /// member runs.
    /// </summary>
    public ContentHolder() {
        rootCollection = new RootCollection(this);
        childCollection = new ChildCollection(this);
    }

    public RootCollection RootCollection() {
        return rootCollection;
    }

    public ChildCollection ChildCollection() {
        return childCollection;
    }

    public bool Flag() {
        return flag;
    }

    public void SetFlag(bool value) {
        flag = value;
    }

    public string Name() {
        return name;
    }

    public void SetName(string value) {
        name = value;
    }

    public ContentHolder Owner {
        get {
            return owner;
        }

        set {
            owner = value;
        }
    }

    /// <summary>
    /// The explicit IHasRoot member returns the same instance that RootCollection() gives.
    /// </summary>
    RootCollection IHasRoot.__n9a09b8f207d739e86dc1b965() {
        return RootCollection();
    }

    /// <summary>
    /// Reports FormatKinds.auzy whatever the holder's state.
    /// </summary>
    FormatKind IHasFormat.__n064a0d23d08d345a2c94ec6f() {
        return FormatKinds.auzy;
    }
}
