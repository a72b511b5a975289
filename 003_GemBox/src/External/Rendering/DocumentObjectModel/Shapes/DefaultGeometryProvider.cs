/*
 * Supplies plain rectangle geometry: both the text bounds and the outline span the guide rectangle
 * l, t, w, h, and the requested shape size is returned unchanged.
 */
using System.Windows;
using System.Windows.Markup;
using External.Rendering.Utils;

namespace External.Rendering.DocumentObjectModel.Shapes
{
    internal sealed class DefaultGeometryProvider : GeometryProvider
    {
        public DefaultGeometryProvider() : base() { }

        protected override Rect CalculateTextBounds(PresetGuides guides)
        {
            return new Rect(guides.l, guides.t, guides.w, guides.h);
        }

        protected override System.Windows.Media.Geometry CalculateGeometry(PresetGuides guides)
        {
            return new System.Windows.Media.RectangleGeometry(
                new Rect(guides.l, guides.t, guides.w, guides.h));
        }

        protected override Size CalculateSize(Size shapeSize)
        {
            return shapeSize;
        }
    }
}
