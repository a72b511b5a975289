using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;
using Drawing = System.Windows.Media.Drawing;
using DrawingContext = System.Windows.Media.DrawingContext;
using DrawingGroup = System.Windows.Media.DrawingGroup;

internal static class DrawingFlattener
{
    public static void DrawFlattened(this DrawingContext context, Drawing drawing, bool freeze)
    {
        // A group with no transform, clip, opacity or opacity mask adds nothing when drawn, so its
        // children are drawn directly. This applies recursively through nested groups.
        if (drawing is DrawingGroup g && g.Transform == null && g.ClipGeometry == null && g.Opacity == 1 && g.OpacityMask == null)
        {
            if (g.Children.Count == 1)
                DrawFlattened(context, g.Children[0], freeze);
            else
            {
                for (int i = 0; i < g.Children.Count; i++)
                    DrawFlattened(context, g.Children[i], freeze);
            }

            return;
        }

        // Only leaf drawings are frozen, and only when freezing is allowed and the drawing is not
        // frozen yet.
        if (freeze && drawing.CanFreeze && !drawing.IsFrozen)
            drawing.Freeze();

        context.DrawDrawing(drawing);
    }
}
