/// <summary>
/// Mutable pair of ints with a copy constructor; ToString places both values between fixed strings
/// with a separator.
/// </summary>
internal sealed class IntPair {
    public int First;
    public int Second;
    public IntPair() {
    }
    public IntPair(int first, int second) {
        First = first;
        Second = second;
    }
    public IntPair(IntPair other) {
        First = other.First;
        Second = other.Second;
    }
    public override string ToString() {
        return StringLookup.ogo(-1325993058) + First + StringLookup.ogo(-1325997502) + Second + StringLookup.ogo(-1325993082);
    }
}
