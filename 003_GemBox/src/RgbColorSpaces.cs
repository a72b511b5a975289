/// <summary>
/// A static table of color-space objects, built once when the type is initialized and shared as
/// CacheKey values. Each one takes a white-point kind and three (x, y) points forming a triangle.
/// Most are GammaColorSpace with an exponent of 2.2 or 1.8. LinearSpace, GammaTwoPointTwoSpace and
/// PiecewiseSpace share one triangle and white-point kind and differ only in class.
/// AlternateCurveSpace and PrimaryOffsetSpace use the same points with different classes and
/// white-point kinds. Changing a point changes every consumer that holds these shared instances.
/// </summary>
internal static class RgbColorSpaces
{
	public static readonly CacheKey LinearSpace = new LinearColorSpace(WhitePointKind.xxs, new TriangleVertices(new FloatPoint(0.64f, 0.33f), new FloatPoint(0.3f, 0.6f), new FloatPoint(0.15f, 0.06f)));

	public static readonly CacheKey GammaTwoPointTwoSpace = new GammaColorSpace(2.2f, WhitePointKind.xxs, new TriangleVertices(new FloatPoint(0.64f, 0.33f), new FloatPoint(0.3f, 0.6f), new FloatPoint(0.15f, 0.06f)));

	public static readonly CacheKey PiecewiseSpace = new CurveColorSpace(WhitePointKind.xxs, new TriangleVertices(new FloatPoint(0.64f, 0.33f), new FloatPoint(0.3f, 0.6f), new FloatPoint(0.15f, 0.06f)));

	public static readonly CacheKey WideGamutSpace = new WideColorSpace(WhitePointKind.xxs, new TriangleVertices(new FloatPoint(0.708f, 0.292f), new FloatPoint(0.17f, 0.797f), new FloatPoint(0.131f, 0.046f)));

	public static readonly CacheKey AlternateCurveSpace = new FloatTransform(WhitePointKind.xxq, new TriangleVertices(new FloatPoint(0.67f, 0.33f), new FloatPoint(0.21f, 0.71f), new FloatPoint(0.14f, 0.08f)));

	public static readonly CacheKey GammaTwoPointTwoAltSpace = new GammaColorSpace(2.2f, WhitePointKind.xxs, new TriangleVertices(new FloatPoint(0.64f, 0.33f), new FloatPoint(0.21f, 0.71f), new FloatPoint(0.15f, 0.06f)));

	public static readonly CacheKey GammaOnePointEightSpace = new GammaColorSpace(1.8f, WhitePointKind.xxs, new TriangleVertices(new FloatPoint(0.625f, 0.34f), new FloatPoint(0.28f, 0.595f), new FloatPoint(0.155f, 0.07f)));

	public static readonly CacheKey WhitePointSpaceA = new GammaColorSpace(2.2f, WhitePointKind.xxq, new TriangleVertices(new FloatPoint(0.7347f, 0.2653f), new FloatPoint(0.215f, 0.775f), new FloatPoint(0.13f, 0.035f)));

	public static readonly CacheKey WhitePointSpaceB = new GammaColorSpace(2.2f, WhitePointKind.xxq, new TriangleVertices(new FloatPoint(0.6888f, 0.3112f), new FloatPoint(0.1986f, 0.7551f), new FloatPoint(0.1265f, 0.0352f)));

	public static readonly CacheKey ForwardCurveSpace = new GammaColorSpace(2.2f, WhitePointKind.xxs, new TriangleVertices(new FloatPoint(0.64f, 0.33f), new FloatPoint(0.28f, 0.65f), new FloatPoint(0.15f, 0.06f)));

	public static readonly CacheKey ExtendedGamutSpace = new GammaColorSpace(2.2f, WhitePointKind.xxu, new TriangleVertices(new FloatPoint(0.735f, 0.265f), new FloatPoint(0.274f, 0.717f), new FloatPoint(0.167f, 0.009f)));

	public static readonly CacheKey GammaOnePointEightAltSpace = new GammaColorSpace(1.8f, WhitePointKind.xxq, new TriangleVertices(new FloatPoint(0.63f, 0.34f), new FloatPoint(0.295f, 0.605f), new FloatPoint(0.15f, 0.075f)));

	public static readonly CacheKey WhitePointSpaceC = new GammaColorSpace(2.2f, WhitePointKind.xxq, new TriangleVertices(new FloatPoint(0.696f, 0.3f), new FloatPoint(0.215f, 0.765f), new FloatPoint(0.13f, 0.035f)));

	public static readonly CacheKey WhitePointSpaceD = new GammaColorSpace(2.2f, WhitePointKind.xxq, new TriangleVertices(new FloatPoint(0.695f, 0.305f), new FloatPoint(0.26f, 0.7f), new FloatPoint(0.11f, 0.005f)));

	public static readonly CacheKey PrimaryOffsetSpace = new GammaColorSpace(2.2f, WhitePointKind.xxp, new TriangleVertices(new FloatPoint(0.67f, 0.33f), new FloatPoint(0.21f, 0.71f), new FloatPoint(0.14f, 0.08f)));

	public static readonly CacheKey ShiftedGreenSpace = new GammaColorSpace(2.2f, WhitePointKind.xxs, new TriangleVertices(new FloatPoint(0.64f, 0.33f), new FloatPoint(0.29f, 0.6f), new FloatPoint(0.15f, 0.06f)));

	public static readonly CacheKey ProPhotoLikeSpace = new GammaColorSpace(1.8f, WhitePointKind.xxq, new TriangleVertices(new FloatPoint(0.7347f, 0.2653f), new FloatPoint(0.1596f, 0.8404f), new FloatPoint(0.0366f, 0.0001f)));

	public static readonly CacheKey ShiftedRedSpace = new GammaColorSpace(2.2f, WhitePointKind.xxs, new TriangleVertices(new FloatPoint(0.63f, 0.34f), new FloatPoint(0.31f, 0.595f), new FloatPoint(0.155f, 0.07f)));

	public static readonly CacheKey CyanShiftedSpace = new GammaColorSpace(2.2f, WhitePointKind.xxq, new TriangleVertices(new FloatPoint(0.735f, 0.265f), new FloatPoint(0.115f, 0.826f), new FloatPoint(0.157f, 0.018f)));
}
