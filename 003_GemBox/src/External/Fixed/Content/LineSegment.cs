/*
 * A straight segment to its end point, printed as "L" plus that point in invariant-culture format.
 */
using System.Globalization;

namespace External.Fixed.Content
{
	internal sealed class LineSegment : PathSegment
	{
		public LineSegment(Point point) : base(point)
		{
		}

		public override bool IsLine
		{
			get { return true; }
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "L {0}", this.EndPoint);
		}
	}
}
