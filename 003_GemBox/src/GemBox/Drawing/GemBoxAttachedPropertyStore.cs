using System.Windows;
using System.Windows.Media;

namespace GemBox.Drawing
{
	/// <summary>This class is designed so that application developers can avoid however unlikely naming conflicts.</summary>
	internal static class GemBoxAttachedPropertyStore
	{
		/// <summary>
		/// Attached so any brush can carry the color it was built from; the default null means no
		/// color was recorded.
		/// </summary>
		public static readonly DependencyProperty GemBoxColorProperty =
			DependencyProperty.RegisterAttached("GemBoxColor", typeof(Color?), typeof(GemBoxAttachedPropertyStore), new PropertyMetadata {
				DefaultValue = null,
			});

		public static Color? GetGemBoxColor(this Brush brush) =>
			(Color?)brush.GetValue(GemBoxColorProperty);

		public static void SetGemBoxColor(this Brush brush, Color? value) =>
			brush.SetValue(GemBoxColorProperty, value);
	}
}
