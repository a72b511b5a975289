/// <summary>
/// Intra prediction block sizes.
/// </summary>
internal enum Frame2
{
    /// <summary>
    /// I4X4 is 0, so it is the default of an unset value.
    /// </summary>
    I4X4 = 0,
    I16X16 = 1
}
