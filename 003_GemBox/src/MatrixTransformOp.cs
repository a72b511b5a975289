/// <summary>
/// uint codes one to four for identity, left multiply, right multiply and set; none is zero.
/// </summary>
internal enum MatrixTransformOp : uint
{
    MWT_IDENTITY = 1u,
    MWT_LEFTMULTIPLY = 2u,
    MWT_RIGHTMULTIPLY = 3u,
    MWT_SET = 4u,
}
