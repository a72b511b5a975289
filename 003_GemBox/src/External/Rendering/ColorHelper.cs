using External.Drawing;
using External.Rendering.DocumentObjectModel;
#if WPF
using Color = External.Rendering.DocumentObjectModel.Color;
#endif

namespace External.Rendering
{
    /// <summary>
    /// Provides helper methods for colors.
    /// </summary>
    internal static class ColorHelper
    {
        public static XColor ToXColor(Color color)
        {
            if (color.IsEmpty)
                return XColor.Empty;

            return XColor.FromArgb(color.Argb);
        }
    }
}
