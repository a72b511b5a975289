/// <summary>
/// Gradient fill modes stored as uint, named after the GDI GRADIENT_FILL constants: horizontal,
/// vertical, triangle.
/// </summary>
internal enum GradientFillMode : uint
{
    GRADIENT_FILL_RECT_H = 0,
    GRADIENT_FILL_RECT_V = 1,
    GRADIENT_FILL_TRIANGLE = 2,
}
