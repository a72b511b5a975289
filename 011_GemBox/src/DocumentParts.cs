/// <summary>
/// Holds three IndexedColorRef values and a ResourceHolder2, all set once by the constructor and
/// returned unchanged by the getters. GetSelf returns this same instance, not a copy.
/// </summary>
internal sealed class DocumentParts {
    private readonly IndexedColorRef first;
    private readonly IndexedColorRef second;
    private readonly IndexedColorRef third;
    private readonly ResourceHolder2 holder;

    internal DocumentParts(IndexedColorRef first, IndexedColorRef second, IndexedColorRef third, ResourceHolder2 holder) {
        this.first = first;
        this.second = second;
        this.third = third;
        this.holder = holder;
    }

    public IndexedColorRef GetFirst() {
        return first;
    }

    public IndexedColorRef GetSecond() {
        return second;
    }

    public IndexedColorRef GetThird() {
        return third;
    }

    public ResourceHolder2 GetHolder() {
        return holder;
    }

    public DocumentParts GetSelf() {
        return this;
    }
}
