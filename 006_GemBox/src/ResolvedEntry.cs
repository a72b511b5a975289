/// <summary>
/// An immutable triple of an object reference, a value and an integer index, fixed in the
/// constructor and exposed only through getters.
/// </summary>
internal sealed class ResolvedEntry {
    private readonly ObjectReference2 reference;
    private readonly object value;
    private readonly int index;

    public ResolvedEntry(ObjectReference2 reference, object value, int index) {
        this.reference = reference;
        this.value = value;
        this.index = index;
    }

    public ObjectReference2 GetReference() {
        return reference;
    }

    public object GetValue() {
        return value;
    }

    public int GetIndex() {
        return index;
    }
}
