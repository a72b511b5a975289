/// <summary>
/// Two macroblock types; I4X4 is zero and therefore the default.
/// </summary>
internal enum MacroblockType
{
    I4X4 = 0,
    I16X16 = 1,
}
