/// <summary>
/// Same numbers as SelectionTarget: Subject is 0 and Clip is 1.
/// </summary>
internal enum ShapeRole
{
    Subject = 0,
    Clip = 1,
}
