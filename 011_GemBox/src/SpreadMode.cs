/// <summary>
/// Spread choices: none, repeat, reflect, or DontFill, numbered zero to three.
/// </summary>
internal enum SpreadMode
{
    None = 0,
    Repeat = 1,
    Reflect = 2,
    DontFill = 3,
}
