using System.Windows;
using System.Windows.Media;

/// <summary>
/// Provides methods that extends <see cref="Brush"/> instances with additional properties and state.
/// </summary>
static class BrushExtensions
{
	/// <summary>
	/// Identifies the <see cref="GetNullableColor(Brush)"/> and <see cref="SetNullableColor"/> attached dependency property.
	/// </summary>
	public static readonly DependencyProperty NullableColorProperty =
		DependencyProperty.RegisterAttached(ResourceStrings.ResolveString(1898286309), typeof(Brush4?), typeof(BrushExtensions),
			new PropertyMetadata { DefaultValue = null });

	/// <summary>
	/// Gets a <see cref="Brush4"/> or <see langword="null"/> for specified <paramref name="brush"/>.
	/// </summary>
	public static Brush4? GetNullableColor(this Brush brush) =>
		((Brush4?)brush.GetValue(NullableColorProperty));

	/// <summary>
	/// Sets a <paramref name="value"/> for specified <paramref name="brush"/>.
	/// </summary>
	public static void SetNullableColor(this Brush brush, Brush4? value) =>
		brush.SetValue(NullableColorProperty, value);
}
