/// <summary>
/// Holds a coder's mutable state between calls: a 384-entry short probability table, a flag, a
/// 16-byte history buffer, the previous byte, low and range values, and a pending byte with its own
/// presence flag. Only plain getters and setters exist, so callers own every update and its order.
/// The history array is fixed at construction and handed out by reference, while SetProbabilities
/// can replace the table.
/// </summary>
internal sealed class CoderState {
    private short[] probabilities;
    private bool flagged;
    private readonly byte[] history;
    private byte previous;
    private uint low;
    private uint range;
    private bool hasPending;
    private byte pendingByte;

    public CoderState() {
        this.history = new byte[16];
        this.SetProbabilities(new short[384]);
    }

    public short[] GetProbabilities() {
        return this.probabilities;
    }

    public void SetProbabilities(short[] value) {
        this.probabilities = value;
    }

    public bool IsFlagged() {
        return this.flagged;
    }

    public void SetFlagged(bool value) {
        this.flagged = value;
    }

    public byte[] GetHistory() {
        return this.history;
    }

    public byte GetPrevious() {
        return this.previous;
    }

    public void SetPrevious(byte value) {
        this.previous = value;
    }

    public uint GetLow() {
        return this.low;
    }

    public void SetLow(uint value) {
        this.low = value;
    }

    public uint GetRange() {
        return this.range;
    }

    public void SetRange(uint value) {
        this.range = value;
    }

    public bool HasPending() {
        return this.hasPending;
    }

    public void SetHasPending(bool value) {
        this.hasPending = value;
    }

    public byte GetPendingByte() {
        return this.pendingByte;
    }

    public void SetPendingByte(byte value) {
        this.pendingByte = value;
    }
}
