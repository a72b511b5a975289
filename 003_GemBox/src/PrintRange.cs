/// <summary>
/// Print scope, either All, which is the zero default, or First.
/// </summary>
internal enum PrintRange
{
    All = 0,
    First = 1
}
