/// <summary>
/// Mutable holder for two bytes, each with its own getter and setter; a new instance starts with
/// both bytes zero.
/// </summary>
internal sealed class BytePair {
    byte firstByte;
    byte secondByte;
    public BytePair() {
    }
    public byte GetFirstByte() {
        return this.firstByte;
    }
    public void SetFirstByte(byte value) {
        this.firstByte = value;
    }
    public byte GetSecondByte() {
        return this.secondByte;
    }
    public void SetSecondByte(byte value) {
        this.secondByte = value;
    }
}
