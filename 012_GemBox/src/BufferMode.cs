/// <summary>
/// Ushort-backed buffer modes numbered from 1, so default(BufferMode), zero, matches no member.
/// </summary>
internal enum BufferMode : ushort
{
    None = 1,
    Horizontal = 2,
    FloatingPoint = 3,
}
