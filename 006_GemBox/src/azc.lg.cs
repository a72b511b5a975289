/// <summary>
/// Passes the source value, cast to ushort, to the CodeBase constructor.
/// </summary>
internal sealed class CodeWrapper<T0>(ByteSource value) : CodeBase((ushort)value);
