/*
 * Builds vector geometry as a list of figures of line and Bezier segments, carrying stroke, fill
 * and fill-rule flags; IsPainted is true when either stroking or filling is set.
 */
using System.Diagnostics;
using System.Globalization;

namespace External.Fixed.Content
{
	[DebuggerDisplay("{ToString(),nq}")]
	[DebuggerTypeProxy(typeof(PathDebugView))]
	internal sealed class Path
	{
		private PathFigureCollection figures;
		private bool isStroked;
		private bool isFilled;
		private bool isNonZeroFillRule;

		public Path()
		{
			this.SetFigures(new PathFigureCollection());
		}

		public PathFigureCollection Figures
		{
			get { return this.figures; }
		}

		private void SetFigures(PathFigureCollection figures)
		{
			this.figures = figures;
		}

		public bool IsStroked
		{
			get { return this.isStroked; }
			set { this.isStroked = value; }
		}

		public bool IsFilled
		{
			get { return this.isFilled; }
			set { this.isFilled = value; }
		}

		public bool IsNonZeroFillRule
		{
			get { return this.isNonZeroFillRule; }
			set { this.isNonZeroFillRule = value; }
		}

		public bool IsPainted
		{
			get { return this.IsStroked || this.IsFilled; }
		}

		public void BeginFigure(Point startPoint)
		{
			// An empty last figure is reused by moving its start point, so repeated moves leave no
			// empty figures behind.
			var figure = this.Figures.GetOrAdd();
			if (figure.Segments.Count == 0)
				figure.StartPoint = startPoint;
			else
				this.Figures.Add(new PathFigure(startPoint));
		}

		public void AppendLine(Point linePoint)
		{
			this.Figures.GetOrAdd().Segments.Add(new LineSegment(linePoint));
		}

		public void AppendBezier(Point? controlPoint1, Point? controlPoint2, Point endPoint)
		{
			var figure = this.Figures.GetOrAdd();
			// A missing first control point becomes the figure's current end point and a missing
			// second one becomes the end point itself.
			figure.Segments.Add(new BezierSegment(
				controlPoint1 ?? figure.EndPoint,
				controlPoint2 ?? endPoint, endPoint));
		}

		public void CloseFigure()
		{
			// With no figures yet, closing does nothing.
			var figure = this.Figures.Last;
			if (figure != null)
				figure.IsClosed = true;
		}

		public void AppendRectangle(Point startPoint, double width, double height)
		{
			var endPoint = new Point(startPoint.X + width, startPoint.Y + height);

			// Adds a new closed figure with three lines; closing supplies the fourth edge. Start
			// (10,20), width 30, height 40 gives corners (40,20), (40,60), (10,60).
			this.Figures.Add(new PathFigure(startPoint)
			{
				Segments =
				{
					new LineSegment(new Point(endPoint.X, startPoint.Y)),
					new LineSegment(endPoint),
					new LineSegment(new Point(startPoint.X, endPoint.Y))
				},
				IsClosed = true
			});
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture,
				"IsStroked={0}, IsFilled={1}, IsNonZeroFillRule={2}",
				this.IsStroked, this.IsFilled, this.IsNonZeroFillRule);
		}
	}
}
