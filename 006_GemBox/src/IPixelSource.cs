/// <summary>
/// Source of tables and entries.
/// </summary>
internal interface IPixelSource : IIntegerMath
{
    int GetTableCount();

    int GetEntryCount();

    /// <summary>
    /// MakeRange takes a start and an end, not a count.
    /// </summary>
    TreeNode MakeRange(int start, int end);
}
