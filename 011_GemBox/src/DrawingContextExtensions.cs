/*
 * Draws a drawing into a DrawingContext, unwrapping any group with no transform, clip or opacity
 * mask and opacity 1, so only its leaf drawings reach DrawDrawing, each frozen first when asked.
 */
using System.Windows.Media;

internal static class DrawingContextExtensions
{
    public static void DrawFlattened(this DrawingContext context, Drawing drawing, bool freeze)
    {
        if (drawing is DrawingGroup { Transform: null, ClipGeometry: null, Opacity: 1, OpacityMask: null } group)
        {
            if (group.Children.Count == 1)
            {
                context.DrawFlattened(group.Children[0], freeze);
                return;
            }

            foreach (var subDrawing in group.Children)
                context.DrawFlattened(subDrawing, freeze);

            return;
        }

        if (freeze && drawing.CanFreeze && !drawing.IsFrozen)
            drawing.Freeze();

        context.DrawDrawing(drawing);
    }
}
