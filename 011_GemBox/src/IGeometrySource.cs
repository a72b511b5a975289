/*
 * Supplies two CurvePoint values, CurvePoint sequences for a float argument, a new IGeometrySource
 * for a Matrix3x2, and output into a PathBuilder.IRenderSink.
 */
#nullable disable

using System.Numerics;

interface IGeometrySource
{
	CurvePoint __nf6c16eb66058525aee9ff698();

	CurvePoint __nca70d7a03e713f9ec4298b76();

	System.Collections.Generic.IEnumerable<CurvePoint> __n8ea16d074706a7bf81030fdf(float p0);

	void __n8ea16d074706a7bf81030fdf(ref ikk<CurvePoint> p0, float p1);

	IGeometrySource __ncbd5ffe432715b5e93512085(Matrix3x2 p0);

	void __n65085dbbd4e44d086c4f431f(PathBuilder.IRenderSink p0);
}
