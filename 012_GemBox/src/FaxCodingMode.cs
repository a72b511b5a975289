/// <summary>
/// Fax coding modes: pass, horizontal, seven vertical offsets, two extension kinds, plus None.
/// </summary>
internal enum FaxCodingMode
{
    None = 0,
    Pass = 1,
    Horizontal = 2,
    Vertical0 = 3,
    VerticalR1 = 4,
    VerticalR2 = 5,
    VerticalR3 = 6,
    VerticalL1 = 7,
    VerticalL2 = 8,
    VerticalL3 = 9,
    Extensions1D = 10,
    Extensions2D = 11,
}
