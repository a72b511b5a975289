/*
 * Container of content visuals that reports the Segment visual type, with no extra behavior.
 */
using External.Fixed.Structure;

namespace External.Fixed.StructureRecognition
{
    internal sealed class SegmentVisual : ContainerVisual<ContentVisual>
    {
        public SegmentVisual()
        {
        }

        public override VisualType VisualType => VisualType.Segment;
    }
}
