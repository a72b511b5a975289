/*
 * Turns a path drawing into axis-aligned rectangle visuals, one set for its fill and one for its
 * stroke. ToVisuals combines the caller's matrix with the drawing state's transform, then passes
 * the path to GetFillVisuals and GetStrokeVisuals. Those walk each figure's segments and send
 * transformed points to GetRectangle or GetLineRectangle, which return a rectangle only for
 * horizontal and vertical geometry. Curves, diagonals and non-rectangular shapes produce no
 * visuals.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using External.Fixed.StructureRecognition;

namespace External.Fixed.Content
{
    internal sealed class PathDrawing : ContentDrawing
	{
		private Path path;
		public PathDrawing(Path path, DrawingState drawingState) : base(drawingState)
		{
			if (path == null)
			{
				throw new ArgumentNullException(Class15.smethod_0(-1943162794));
			}
			this.SetPath(path);
		}

        public Path Path
        {
            get
            {
                return this.path;
            }
        }

		private void SetPath(Path value)
		{
			this.path = value;
		}

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override DrawingType DrawingType
        {
            get
            {
                return DrawingType.Path;
            }
        }

        /// <summary>
        /// Filled and stroked paths yield both sets, fill first; the sequence is lazy, so nothing
        /// is computed until it is enumerated.
        /// </summary>
        public IEnumerable<RectangleVisual> ToVisuals(Matrix matrix)
        {
            Matrix transform = matrix.Prepend(this.State.Transform);
            Path drawingPath = this.Path;
            if (drawingPath.IsFilled)
            {
                // A missing fill color becomes 0 through GetValueOrDefault.
                int? fillColor = this.State.ToFillColor();
                foreach (RectangleVisual visual in PathDrawing.GetFillVisuals(drawingPath, transform, fillColor.GetValueOrDefault()))
                {
                    yield return visual;
                }
            }
            if (drawingPath.IsStroked)
            {
                int? strokeColor = this.State.ToStrokeColor();
                // A missing stroke color falls back to the fixed value -16777216.
                foreach (RectangleVisual visual in PathDrawing.GetStrokeVisuals(drawingPath, transform, this.State.LineWidth, this.State.LineCap, strokeColor.GetValueOrDefault(-16777216)))
                {
                    yield return visual;
                }
            }
        }

        /// <summary>
        /// Slides a window of three line segments along each figure, plus the following segment or
        /// the figure's closing edge, and yields a rectangle wherever the four sides are
        /// axis-aligned. Figures with fewer than three segments yield nothing.
        /// </summary>
        private static IEnumerable<RectangleVisual> GetFillVisuals(Path path, Matrix matrix, int color)
		{
			foreach (PathFigure figure in path.Figures)
			{
				Point previous = figure.StartPoint;
				PathSegmentCollection segments = figure.Segments;
				int index = 2;
				while (index < segments.Count)
				{
					PathSegment first = segments[index - 2];
					PathSegment second = segments[index - 1];
					PathSegment third = segments[index];
					// On the final window there is no following segment, so the fourth side exists
					// only if the figure is closed.
					PathSegment next = (index == segments.Count - 1) ? null : segments[index + 1];
					Rectangle? rectangle = null;
					if (first.IsLine && second.IsLine && third.IsLine && ((next == null && figure.IsClosed) || (next != null && next.IsLine)))
					{
						// With no following segment, the fourth side closes back to the window's
						// start point.
						rectangle = PathDrawing.GetRectangle(previous, first.EndPoint, second.EndPoint, third.EndPoint, (next != null) ? next.EndPoint : previous, matrix);
					}
					if (rectangle.HasValue)
					{
						yield return new RectangleVisual(rectangle.Value, color);
						previous = third.EndPoint;
						// After a match, the following segment becomes the first side of the next
						// window.
						index += 3;
					}
					else
					{
						// With no match the window moves one segment forward.
						previous = first.EndPoint;
						index++;
					}
				}
			}
		}

		/// <summary>
		/// Yields a rectangle for each horizontal or vertical line segment, including the closing
		/// edge of a closed figure.
		/// </summary>
		private static IEnumerable<RectangleVisual> GetStrokeVisuals(Path path, Matrix matrix, double lineWidth, int lineCap, int color)
		{
			double halfWidth = lineWidth / 2.0;
			// A non-zero cap extends both ends by half the width; for example, width 2 on
			// (0,0)-(10,0) gives (0,-1,10,1) with cap 0 and (-1,-1,11,1) otherwise.
			double extension = (lineCap == 0) ? 0.0 : halfWidth;
			foreach (PathFigure figure in path.Figures)
			{
				Point previous = figure.StartPoint;
				Rectangle? rectangle;
				foreach (PathSegment segment in figure.Segments)
				{
					if (segment.IsLine)
					{
						rectangle = PathDrawing.GetLineRectangle(previous, segment.EndPoint, matrix, halfWidth, extension);
						if (rectangle.HasValue)
						{
							yield return new RectangleVisual(rectangle.Value, color);
						}
					}
					// The current point advances on every segment, including skipped ones, so
					// later lines start where they should.
					previous = segment.EndPoint;
				}
				PathSegment last = figure.Segments.Last;
				if (figure.IsClosed && last != null)
				{
					rectangle = PathDrawing.GetLineRectangle(last.EndPoint, figure.StartPoint, matrix, halfWidth, extension);
					if (rectangle.HasValue)
					{
						yield return new RectangleVisual(rectangle.Value, color);
					}
				}
			}
		}

		/// <summary>
		/// Tests the transformed points as four sides turning at right angles, where the fourth
		/// side must reach or pass the start. Example: (0,0),(0,10),(5,10),(5,0),(0,0) gives a
		/// rectangle from minimum (0,0) to maximum (5,10).
		/// </summary>
		private static Rectangle? GetRectangle(Point start, Point corner1, Point corner2, Point corner3, Point end, Matrix matrix)
		{
			start = matrix.Prepend(start);
			corner1 = matrix.Prepend(corner1);
			corner2 = matrix.Prepend(corner2);
			corner3 = matrix.Prepend(corner3);
			end = matrix.Prepend(end);
			// The first group starts with a vertical side, the second with a horizontal one; the
			// last test checks that end lies at or beyond start when moving from corner3.
			if ((DoubleComparer.Equals(start.X, corner1.X) && DoubleComparer.Equals(corner1.Y, corner2.Y) && DoubleComparer.Equals(corner3.X, corner2.X) && DoubleComparer.Equals(corner3.Y, start.Y) && DoubleComparer.Equals(end.Y, corner3.Y) && ((DoubleComparer.Compare(corner3.X, start.X) <= 0) ? (DoubleComparer.Compare(end.X, start.X) >= 0) : (DoubleComparer.Compare(end.X, start.X) <= 0))) || (DoubleComparer.Equals(start.Y, corner1.Y) && DoubleComparer.Equals(corner1.X, corner2.X) && DoubleComparer.Equals(corner3.Y, corner2.Y) && DoubleComparer.Equals(corner3.X, start.X) && DoubleComparer.Equals(end.X, corner3.X) && ((DoubleComparer.Compare(corner3.Y, start.Y) <= 0) ? (DoubleComparer.Compare(end.Y, start.Y) >= 0) : (DoubleComparer.Compare(end.Y, start.Y) <= 0))))
			{
				return new Rectangle?(new Rectangle(Math.Min(Math.Min(start.X, corner1.X), Math.Min(corner2.X, corner3.X)), Math.Min(Math.Min(start.Y, corner1.Y), Math.Min(corner2.Y, corner3.Y)), Math.Max(Math.Max(start.X, corner1.X), Math.Max(corner2.X, corner3.X)), Math.Max(Math.Max(start.Y, corner1.Y), Math.Max(corner2.Y, corner3.Y))));
			}
			return null;
		}

		/// <summary>
		/// Works on transformed points, so a rotated line that ends up axis-aligned still
		/// qualifies.
		/// </summary>
		private static Rectangle? GetLineRectangle(Point start, Point end, Matrix matrix, double halfWidth, double extension)
		{
			start = matrix.Prepend(start);
			end = matrix.Prepend(end);
			// A zero-length line matches this vertical branch, giving a rectangle of width
			// 2·halfWidth and height 2·extension.
			if (DoubleComparer.Equals(start.X, end.X))
			{
				double x = (start.X + end.X) / 2.0;
				double top;
				double bottom;
				if (start.Y <= end.Y)
				{
					top = start.Y;
					bottom = end.Y;
				}
				else
				{
					top = end.Y;
					bottom = start.Y;
				}
				return new Rectangle?(new Rectangle(x - halfWidth, top - extension, x + halfWidth, bottom + extension));
			}
			if (DoubleComparer.Equals(start.Y, end.Y))
			{
				double y = (start.Y + end.Y) / 2.0;
				double left;
				double right;
				if (start.X <= end.X)
				{
					left = start.X;
					right = end.X;
				}
				else
				{
					left = end.X;
					right = start.X;
				}
				return new Rectangle?(new Rectangle(left - extension, y - halfWidth, right + extension, y + halfWidth));
			}
			return null;
		}
	}
}
