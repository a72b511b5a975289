
internal interface IColorProperty : IShapeContainer
{
    LineData GetColor();

    void SetColor(LineData color);

    void SetFillColor(LineData color);
}
