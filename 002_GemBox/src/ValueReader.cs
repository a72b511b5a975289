/// <summary>
/// Base for readers whose ReadValue returns a uint and outputs an optional uint.
/// </summary>
internal abstract class ValueReader
{
    internal abstract uint ReadValue(PackedWriter writer, out uint? value);
}
