/*
 * Holds one subpath: a start point, an ordered list of segments each ending where the next begins,
 * and a closed flag. The closed flag sets the reported end point and, for drawing, adds an edge
 * back to the start.
 */
using System.Diagnostics;
using System.Globalization;

namespace External.Fixed.Content
{
	[DebuggerTypeProxy(typeof(PathFigureDebugView))]
	[DebuggerDisplay("{ToString(),nq}")]
	internal sealed class PathFigure
	{
		private PathSegmentCollection segments;
		private Point startPoint;
		private bool isClosed;

		public PathFigure(Point startPoint)
		{
			this.SetSegments(new PathSegmentCollection());
			this.StartPoint = startPoint;
		}

        public PathSegmentCollection Segments
        {
            get { return this.segments; }
        }

		private void SetSegments(PathSegmentCollection value)
		{
			this.segments = value;
		}

		public Point StartPoint
		{
			get
			{
				return this.startPoint;
			}
			set
			{
				this.startPoint = value;
			}
		}

		public bool IsClosed
		{
			get
			{
				return this.isClosed;
			}
			set
			{
				this.isClosed = value;
			}
		}

		/// <summary>
		/// Closed figures end at their start; open ones end at the last segment's end, or at the
		/// start while there are no segments.
		/// </summary>
		public Point EndPoint
		{
			get
			{
				if (this.IsClosed)
				{
					return this.StartPoint;
				}
				PathSegment last = this.Segments.Last;
				if (last != null)
				{
					return last.EndPoint;
				}
				return this.StartPoint;
			}
		}

		public override string ToString()
		{
            return string.Format(CultureInfo.InvariantCulture, Class15.smethod_0(-1943162771), new object[] { this.StartPoint, this.IsClosed });
		}
	}
}
