/*
 * Stores a nullable BackgroundType on any WPF Brush through an attached dependency property, so a
 * computed classification can be cached on the brush itself. Null is the registered default and
 * means nothing has been cached yet.
 */
using System.Windows;
using System.Windows.Media;
internal static class BrushExtensions
{
    public static readonly DependencyProperty CachedValueProperty = DependencyProperty.RegisterAttached(StringTable.bvwc(-1060794497), typeof(BackgroundType?), typeof(BrushExtensions), new PropertyMetadata
    {
        DefaultValue = null
    });

    public static BackgroundType? GetCachedValue(this Brush brush)
    {
        return (BackgroundType?)brush.GetValue(CachedValueProperty);
    }

    public static void SetCachedValue(this Brush brush, BackgroundType? value)
    {
        brush.SetValue(CachedValueProperty, value);
    }
}
