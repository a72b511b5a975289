/*
 * Ordered, typed list of segments; each PathFigure creates its own.
 */
namespace External.Fixed.Content
{
    internal sealed class PathSegmentCollection : Collection<PathSegment>
    {
        internal PathSegmentCollection()
        {
        }
    }
}
