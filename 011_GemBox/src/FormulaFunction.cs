/// <summary>
/// Lists formula operations, from arithmetic pairs and IfElse to trigonometric, minimum, maximum,
/// modulo, pin and literal forms, with Unknown as zero.
/// </summary>
internal enum FormulaFunction
{
    Unknown = 0,
    MultiplyDivide = 1,
    AddSubtract = 2,
    AddDivide = 3,
    IfElse = 4,
    AbsoluteValue = 5,
    ArcTan = 6,
    CosineArcTan = 7,
    Cosine = 8,
    MaximumValue = 9,
    MinimumValue = 10,
    Modulo = 11,
    PinTo = 12,
    SineArcTan = 13,
    Sine = 14,
    SquareRoot = 15,
    Tangent = 16,
    LiteralValue = 17,
}
