/*
 * Path segment for a cubic curve, held as two control points plus the end point kept by the base
 * PathSegment. IsLine always reports false.
 */
using System.Globalization;

namespace External.Fixed.Content
{
	sealed class BezierSegment : PathSegment
	{
		Point controlPoint1;
		Point controlPoint2;

		public BezierSegment(Point controlPoint1, Point controlPoint2, Point endPoint) : base(endPoint)
		{
            ControlPoint1 = controlPoint1;
            ControlPoint2 = controlPoint2;
		}

		public Point ControlPoint1
		{
			get { return this.controlPoint1; }
			set { this.controlPoint1 = value; }
		}

		public Point ControlPoint2
		{
			get { return this.controlPoint2; }
			set { this.controlPoint2 = value; }
		}

		public override bool IsLine
		{
			get { return false; }
		}

		public override string ToString()
		{
			// Invariant culture keeps number formatting the same on any locale.
			return string.Format(CultureInfo.InvariantCulture, Class15.smethod_0(-1943183053), ControlPoint1, ControlPoint2, EndPoint);
		}
	}
}
