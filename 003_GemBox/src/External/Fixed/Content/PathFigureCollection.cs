/*
 * Keeps the figures of a path and hands out the figure that new segments should go into.
 */
namespace External.Fixed.Content
{
	internal sealed class PathFigureCollection : Collection<PathFigure>
	{
		internal PathFigureCollection()
		{
		}

		/// <summary>
		/// Reuses the last figure while it is open; when the collection is empty or the last figure
		/// is closed, it appends a new figure at the default point.
		/// </summary>
		public PathFigure GetOrAdd()
		{
			PathFigure pathFigure = this.Last;
			if (pathFigure == null || pathFigure.IsClosed)
			{
				base.Add(pathFigure = new PathFigure(default(Point)));
			}
			return pathFigure;
		}
	}
}
