/// <summary>
/// Four wrap modes, where Square is 0 and therefore the default.
/// </summary>
internal enum WrapType : int
{
    Square = 0,

    TopBottom = 1,

    None = 2,

    InFrontOfText = 3,
}
