/*
 * Container of segment visuals that reports the Block visual type and adds nothing else.
 */
using External.Fixed.Structure;

namespace External.Fixed.StructureRecognition
{
    internal sealed class SegmentBlockVisual : ContainerVisual<SegmentVisual>
    {
        public SegmentBlockVisual()
        {
        }

        public override VisualType VisualType => VisualType.Block;
    }
}
