/// <summary>
/// Creates a CurveBase from a closed flag, a vector operation, a color space and a state object.
/// </summary>
internal interface IShapeFactory
{
	CurveBase CreateCurve(bool closed, VectorOperation operation, ColorSpace colorSpace, object state);
}
