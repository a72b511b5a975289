/// <summary>
/// Mutable holder for a bool flag, a signed byte offset and an unsigned count, each with a plain
/// getter and setter, starting at false and zero.
/// </summary>
internal sealed class PackedState {
    private bool flag;
    private sbyte offset;
    private uint count;

    public PackedState() {
    }

    public bool GetFlag() {
        return flag;
    }

    public void SetFlag(bool value) {
        flag = value;
    }

    public sbyte GetOffset() {
        return offset;
    }

    public void SetOffset(sbyte value) {
        offset = value;
    }

    public uint GetCount() {
        return count;
    }

    public void SetCount(uint value) {
        count = value;
    }
}
