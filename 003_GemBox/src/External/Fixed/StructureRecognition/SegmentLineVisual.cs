/*
 * Container of segment visuals that reports the Line visual type and adds nothing else.
 */
using External.Fixed.Structure;

namespace External.Fixed.StructureRecognition
{
    internal sealed class SegmentLineVisual : ContainerVisual<SegmentVisual>
    {
        public SegmentLineVisual()
        {
        }

        public override VisualType VisualType => VisualType.Line;
    }
}
