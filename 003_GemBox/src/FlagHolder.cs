/// <summary>
/// Abstract base holding one ObjectRecord2 value that subclasses read and replace.
/// </summary>
internal abstract class FlagHolder {
    private ObjectRecord2 flags;

    protected FlagHolder() {
    }

    public ObjectRecord2 GetFlags() {
        return flags;
    }

    public void SetFlags(ObjectRecord2 value) {
        flags = value;
    }
}
