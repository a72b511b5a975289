/*
 * Geometric queries on a quad: point containment, intersection bounds, the union of many quads and
 * outward expansion along edge normals. Several methods hand the four corners, in GetPoints order,
 * as an array to GeometryHelpers, so that order defines the polygon being tested. Union and
 * GetBoundingQuad return the default quad, with all four corners at the origin, when they have no
 * points to bound.
 */
using System.Collections.Generic;
using System.Linq;
namespace GemBox.Pdf.Content
{
	public partial struct PdfQuad
	{
		internal bool ContainsPoint(GemBox.Pdf.Content.PdfPoint point, bool inclusive)
		{
			return GeometryHelpers.ContainsPointInPolygon(System.Linq.Enumerable.ToArray(this.GetVertices()), point.ToVector2(), inclusive);
		}

		internal GemBox.Pdf.Content.PdfQuad GetBoundingQuad(GemBox.Pdf.Content.PdfQuad other)
		{
			float minX = float.MaxValue;
			float minY = float.MaxValue;
			float maxX = float.MinValue;
			float maxY = float.MinValue;

			// Starting at opposite extremes lets the first point set all four bounds; the points
			// are floats, so the result has single precision.
			foreach (var point in this.Intersect(other))
			{
				if (minX > point.X)
					minX = point.X;

				if (minY > point.Y)
					minY = point.Y;

				if (maxX < point.X)
					maxX = point.X;

				if (maxY < point.Y)
					maxY = point.Y;
			}

			// An empty intersection leaves minX at float.MaxValue, which selects the default quad.
			return minX == float.MaxValue ||
				minY == float.MaxValue ||
				maxX == float.MaxValue ||
				maxY == float.MaxValue
				? default(GemBox.Pdf.Content.PdfQuad)
				: new GemBox.Pdf.Content.PdfQuad(minX, minY, maxX, maxY);
		}

		#region Other

		internal System.Collections.Generic.IEnumerable<GemBox.Pdf.Content.PdfPoint> GetPoints()
		{
			yield return this.Corner0;
			yield return this.Corner1;
			yield return this.Corner2;
			yield return this.Corner3;
		}

		/// <summary>
		/// Takes the axis-aligned extent of every quad, so rotated quads widen the result; e.g.
		/// (0,0,1,1) and (2,-1,3,0.5) give (0,-1,3,1).
		/// </summary>
		internal static GemBox.Pdf.Content.PdfQuad Union(System.Collections.Generic.IEnumerable<GemBox.Pdf.Content.PdfQuad> quads)
		{
			double left = double.MaxValue;
			double bottom = double.MaxValue;
			double right = double.MinValue;
			double top = double.MinValue;

			// Compute union.
			foreach (GemBox.Pdf.Content.PdfQuad value in quads)
			{
				// NOTE: Get property value once, because each time we get a property value, points are recalculated.
				double _left = value.Left;
				double _bottom = value.Bottom;
				double _right = value.Right;
				double _top = value.Top;

				if (left > _left)
					left = _left;

				if (bottom > _bottom)
					bottom = _bottom;

				if (right < _right)
					right = _right;

				if (top < _top)
					top = _top;
			}

			// With no quads, left is still double.MaxValue, so the default quad is returned.
			return left == double.MaxValue
				? default(GemBox.Pdf.Content.PdfQuad)
				: new GemBox.Pdf.Content.PdfQuad(left, bottom, right, top);
		}

		/// <summary>
		/// Moves each corner by the sum of the scaled outward unit normals of its two edges, so for
		/// a rectangle each edge moves out by amount, and a negative amount shrinks it.
		/// </summary>
		internal void Expand(float amount)
		{
			// Create a vector for each edge and normalize it, with a fallback direction.
			var dirVector0 = GeometryHelpers.CreateVector(this.Corner1.Y - this.Corner0.Y, this.Corner0.X - this.Corner1.X);
			var up = new System.Numerics.Vector2(0, -1);
			var normalUp0 = MatrixExtensions.NormalizeOr(in dirVector0, in up);

			var dirVector1 = GeometryHelpers.CreateVector(this.Corner2.Y - this.Corner1.Y, this.Corner1.X - this.Corner2.X);
			var right = new System.Numerics.Vector2(1, 0);
			var normalDown1 = MatrixExtensions.NormalizeOr(in dirVector1, in right);

			var dirVector2 = GeometryHelpers.CreateVector(this.Corner3.Y - this.Corner2.Y, this.Corner2.X - this.Corner3.X);
			var down = new System.Numerics.Vector2(0, 1);
			var normalUp2 = MatrixExtensions.NormalizeOr(in dirVector2, in down);

			var dirVector3 = GeometryHelpers.CreateVector(this.Corner0.Y - this.Corner3.Y, this.Corner3.X - this.Corner0.X);
			var left = new System.Numerics.Vector2(-1, 0);
			var normalDown3 = MatrixExtensions.NormalizeOr(in dirVector3, in left);

			// Scale vectors by the given amount.
			var normalDownUp0 = normalUp0 * amount;
			var normalRightLeft1 = normalDown1 * amount;
			var normalDownUp2 = normalUp2 * amount;
			var normalLeftRight3 = normalDown3 * amount;

			// Each corner takes the normals of the edge ending at it and the edge starting at it;
			// for a unit square and amount 1, corner 0 moves by (-1,0)+(0,-1) to (-1,-1).
			this.Corner0 = new GemBox.Pdf.Content.PdfPoint(this.Corner0.X + normalLeftRight3.X + normalDownUp0.X, this.Corner0.Y + normalLeftRight3.Y + normalDownUp0.Y);
			this.Corner1 = new GemBox.Pdf.Content.PdfPoint(this.Corner1.X + normalDownUp0.X + normalRightLeft1.X, this.Corner1.Y + normalDownUp0.Y + normalRightLeft1.Y);
			this.Corner2 = new GemBox.Pdf.Content.PdfPoint(this.Corner2.X + normalRightLeft1.X + normalDownUp2.X, this.Corner2.Y + normalRightLeft1.Y + normalDownUp2.Y);
			this.Corner3 = new GemBox.Pdf.Content.PdfPoint(this.Corner3.X + normalDownUp2.X + normalLeftRight3.X, this.Corner3.Y + normalDownUp2.Y + normalLeftRight3.Y);
		}

		internal bool SameShapeAs(GemBox.Pdf.Content.PdfQuad other)
		{
			return GeometryHelpers.Intersects(System.Linq.Enumerable.ToArray(this.GetVertices()), System.Linq.Enumerable.ToArray(other.GetVertices()));
		}

		internal bool Contains(GemBox.Pdf.Content.PdfPoint point)
		{
			return GeometryHelpers.ContainsPointInPolygon(System.Linq.Enumerable.ToArray(this.GetVertices()), point.ToVector2(), true);
		}

		#endregion
	}
}
