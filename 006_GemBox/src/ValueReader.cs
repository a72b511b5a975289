/// <summary>
/// Declares one abstract read returning a uint and an optional bit count.
/// </summary>
internal abstract class ValueReader
{
    internal abstract uint TryReadValue(OffsetWriter2 reader, out uint? bitCount);
}
