/// <summary>
/// Word breaking rules; Standard is the zero default, with three alternatives following.
/// </summary>
internal enum WordBreakMode : int
{
    Standard = 0,
    BreakAll = 1,
    KeepAll = 2,
    BreakWord = 3,
}
