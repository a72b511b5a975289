/// <summary>
/// Role of a shape in a two-shape operation, either subject or clip.
/// </summary>
internal enum ShapeRole
{
    Subject,
    Clip
}
