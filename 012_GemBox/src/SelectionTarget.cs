/// <summary>
/// Two selection targets: Subject is zero and Clip is one.
/// </summary>
internal enum SelectionTarget
{
    Subject,
    Clip
}
