/// <summary>
/// Keeps a fixed size and a settable cursor that starts at zero, plus a flag that the constructor
/// sets only when the size is greater than one.
/// </summary>
internal sealed class BufferCursor {
    private readonly int size;
    private bool flagged;
    private int cursor;
    public BufferCursor(int size) {
        this.size = size;
        SetFlagged((GetSize() > 1));
        SetCursor(0);
    }
    public int GetSize() {
        return size;
    }
    public bool IsFlagged() {
        return flagged;
    }
    public void SetFlagged(bool value) {
        flagged = value;
    }
    public int GetCursor() {
        return cursor;
    }
    public void SetCursor(int value) {
        cursor = value;
    }
}
