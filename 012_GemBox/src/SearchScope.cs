/// <summary>
/// Search scope; All is zero, so a default value searches everything.
/// </summary>
internal enum SearchScope : int
{
    All = 0,
    First = 1,
}
