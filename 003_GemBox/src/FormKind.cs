/// <summary>
/// Upright or rotated, each with and without a transform; Upright is zero.
/// </summary>
internal enum FormKind : int
{
    Upright = 0,
    Rotate = 1,
    TransformUpright = 2,
    TransformRotate = 3,
}
