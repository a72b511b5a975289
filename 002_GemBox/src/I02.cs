/// <summary>
/// ContentGroup is a ContentNode2 that stores a fixed flag and an optional owner when it is built.
/// It creates a new SegmentFactory on each CreateItem call. ContentNode2 holds the content list
/// that SetContent assigns and that both GetContent and the sealed collection override return. It
/// can also walk a node together with its layout elements.
/// </summary>
internal sealed class ContentGroup : ContentNode2 {
    // Fields
    private readonly bool flag;
    // Constructors
    public ContentGroup(bool flag, IObjectProvider owner = null) {
        this.flag = flag;
        SetOwner(owner);
    }
    // Methods
    public bool GetFlag() {
        return flag;
    }
    public override dyn CreateItem() {
        return new SegmentFactory();
    }
}
internal abstract class ContentNode2 : Component {
    // Fields
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ElementListAdapter content;
    // Methods
    public abstract dyn CreateItem();
    private protected ContentNode2() {}
    public ElementListAdapter GetContent() {
        return content;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private protected sealed override WrappedCollection __ndd7e089cfed7d7b9d56bc646() {
        return content;
    }

    internal void SetContent(ElementListAdapter value) {
        content = value;
    }

    public System.Collections.Generic.IEnumerable<Component> EnumerateChildren() {
        // The node itself always comes first; only a node that is also a LayoutItem goes on to
        // yield its elements.
        yield return this;
        LayoutItem item = (object)this as LayoutItem;
        if (item == null) {
            yield break;
        }
        TextRunSequence<LayoutElement>.TextRunEnumerator enumerator = item.Elements.acuq();
        try {
            while (enumerator.MoveNext()) {
                yield return enumerator.Current;
            }
        } finally {
            // Disposing in finally releases the enumerator even when the caller stops iterating
            // early.
            enumerator.Dispose();
        }
    }
}
