/*
 * Base for one path segment; only the end point is stored, since the start is the previous
 * segment's end or the figure's start.
 */
using System.Diagnostics;

namespace External.Fixed.Content
{
	[DebuggerDisplay("{ToString(),nq}")]
	internal abstract class PathSegment
	{
        /// <summary>
        /// Drawing code treats only segments reporting true here as straight lines.
        /// </summary>
        public abstract bool IsLine { get; }
		public abstract override string ToString();

		private Point endPoint;

		internal PathSegment(Point endPoint)
		{
			this.EndPoint = endPoint;
		}

		public Point EndPoint
		{
			get
			{
				return this.endPoint;
			}
			set
			{
				this.endPoint = value;
			}
		}
	}
}
