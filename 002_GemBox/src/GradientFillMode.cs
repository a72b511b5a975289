/// <summary>
/// Three gradient fill modes as unsigned values 0, 1 and 2, with the two rectangle modes first and
/// the triangle mode last.
/// </summary>
internal enum GradientFillMode : uint
{
    GRADIENT_FILL_RECT_H = 0u,
    GRADIENT_FILL_RECT_V = 1u,
    GRADIENT_FILL_TRIANGLE = 2u,
}
