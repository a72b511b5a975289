/// <summary>
/// World transform modes numbered from 1, so the zero default names no mode.
/// </summary>
internal enum WorldTransformMode : uint
{
    MWT_IDENTITY = 1u,
    MWT_LEFTMULTIPLY = 2u,
    MWT_RIGHTMULTIPLY = 3u,
    MWT_SET = 4u,
}
