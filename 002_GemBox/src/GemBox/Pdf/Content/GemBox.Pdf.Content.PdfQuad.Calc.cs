/*
 * Turns a quad into path geometry and intersects it with other quads as polygons. The corners come
 * from GetPoints in order 0 to 3 and become Vector2 values through GetVertices before going to
 * GeometryHelpers. AppendEdges also walks the corners in that order, transforming each one and
 * passing it to a path builder. ToPath wraps AppendEdges with a fresh builder and a fill rule.
 */
namespace GemBox.Pdf.Content
{
	public partial struct PdfQuad
	{
		/// <summary>
		/// With left below right and bottom below top, the corners run counter-clockwise from the
		/// lower left: e.g. (0,0,2,1) gives (0,0), (2,0), (2,1), (0,1).
		/// </summary>
		public PdfQuad(double left, double bottom, double right, double top)
		{
			this.Corner0 = new GemBox.Pdf.Content.PdfPoint(left, bottom);
			this.Corner1 = new GemBox.Pdf.Content.PdfPoint(right, bottom);
			this.Corner2 = new GemBox.Pdf.Content.PdfPoint(right, top);
			this.Corner3 = new GemBox.Pdf.Content.PdfPoint(left, top);
		}

		internal PdfQuad(GemBox.Pdf.Content.PdfRect rect) : this(rect.Left, rect.Bottom, rect.Right, rect.Top)
		{
		}

		internal PathGeometry4 ToPath()
		{
			// Defaults: nonzero fill rule, filled, not stroked, untransformed.
			return this.ToPath(FillRule2.Nonzero, true, false, System.Numerics.Matrix3x2.Identity);
		}

		internal PathGeometry4 ToPath(FillRule2 fillRule, bool fill, bool stroke, System.Numerics.Matrix3x2 transform)
		{
			return this.AppendEdges(new PathGeometry4().afsg().__n43fbeb0b864d6b42c410ccdc(fillRule), fill, stroke, transform).__nf28eb370c7df9fabe4d34c9d();
		}

		internal System.Collections.Generic.IEnumerable<System.Numerics.Vector2> GetVertices()
		{
			return System.Linq.Enumerable.Select(this.GetPoints(), p => p.ToVector2());
		}

		internal System.Numerics.Vector2[] Intersect(GemBox.Pdf.Content.PdfQuad other)
		{
			// Vector2 holds single-precision floats, so coordinates are narrowed from double
			// before the intersection is computed.
			return GeometryHelpers.Intersect(System.Linq.Enumerable.ToArray(this.GetVertices()), System.Linq.Enumerable.ToArray(other.GetVertices()));
		}

		internal PathGeometry4.PathBuilder2 AppendEdges(PathGeometry4.PathBuilder2 builder, bool fill, bool stroke, System.Numerics.Matrix3x2 transform)
		{
			PathGeometry4.PathBuilder2 start = builder;

			System.Numerics.Vector2 vertex0 = this.Corner0.ToVector2();
			PathGeometry4.PathBuilder2 afterStart = start.__nb6828f4e9d8819b461cbab4f(MatrixExtensions.TransformPoint(in transform, in vertex0), fill, stroke);

			System.Numerics.Vector2 vertex1 = this.Corner1.ToVector2();
			PathGeometry4.PathBuilder2 afterEdge1 = afterStart.__n78b85eecddfe24352bcd92d1(MatrixExtensions.TransformPoint(in transform, in vertex1), stroke, false);

			System.Numerics.Vector2 vertex2 = this.Corner2.ToVector2();
			PathGeometry4.PathBuilder2 afterEdge2 = afterEdge1.__n78b85eecddfe24352bcd92d1(MatrixExtensions.TransformPoint(in transform, in vertex2), stroke, false);

			System.Numerics.Vector2 vertex3 = this.Corner3.ToVector2();
			return afterEdge2.__n78b85eecddfe24352bcd92d1(MatrixExtensions.TransformPoint(in transform, in vertex3), stroke, false);
		}
	}
}
