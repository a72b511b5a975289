/// <summary>
/// Values 16 to 20 and Custom share bits with AnchorMask (240), e.g. 16 &amp; 240 = 16; values 0 to
/// 3 give 0.
/// </summary>
internal enum LineEndStyle : int
{
    Flat = 0,
    Square = 1,
    Round = 2,
    Triangle = 3,
    NoAnchor = 16,
    SquareAnchor = 17,
    RoundAnchor = 18,
    DiamondAnchor = 19,
    ArrowAnchor = 20,
    AnchorMask = 240,
    Custom = 255,
}
