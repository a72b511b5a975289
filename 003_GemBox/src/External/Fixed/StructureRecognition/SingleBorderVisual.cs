/*
 * Treats one or more border lines as a single border. The constructor adds the first line and
 * takes its bounds.
 */
using System;

using External.Fixed.Structure;

namespace External.Fixed.StructureRecognition
{
    internal sealed class SingleBorderVisual : ContainerVisual<BorderLineVisual>
    {
        public SingleBorderVisual(BorderLineVisual borderLineVisual)
        {
            Children.Add(borderLineVisual);
            Bounds = borderLineVisual.Bounds;
        }

        public override VisualType VisualType => VisualType.SingleBorder;

        public BorderStyle Style
        {
            get
            {
                // One, two or three lines give single, double or triple. Any other count gives
                // None.
                switch (Children.Count)
                {
                    default:
                        return BorderStyle.None;
                    case 1: return BorderStyle.Single;
                    case 2: return BorderStyle.Double;
                    case 3: return BorderStyle.Triple;
                }
            }
        }

        /// <summary>
        /// Color and width come from the first line only, with width rounded to one decimal. The
        /// constructor guarantees that line exists.
        /// </summary>
        public int Color => Children[0].Color;
        public double Width => System.Math.Round(Children[0].Width, 1);
    }
}
