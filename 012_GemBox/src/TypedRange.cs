/// <summary>
/// Range that adds nothing to RangeBase, passing through the source index, destination index and
/// byte count.
/// </summary>
sealed class TypedRange : RangeBase {
    public TypedRange(int sourceIndex, int destinationIndex, byte numberOfBytes)
        : base(sourceIndex, destinationIndex, numberOfBytes) {
    }
}
