/*
 * Stores an RGB colour in one 16-bit value as 5 red bits, 6 green bits and 5 blue bits, with red
 * in the top bits. Every setter ends in Pack, which clamps each component to 0..1, scales it to
 * its field maximum (31, 63 or 31), rounds and masks it. Alpha is dropped on input and always
 * reads back as 1. The first and second vector forms are identical for this type. Equality and
 * hashing look only at the packed ushort, so any two colours that round to the same bits are
 * equal.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal partial struct PackedColor : IVectorStore {
	public PackedColor(float r, float g, float b) : this(new Vector3(r, g, b)) { }
	public PackedColor(Vector3 rgb) : this() {
		set_Packed(Pack(ref rgb));
	}

	[SpecialName]
	public readonly ushort get_Packed() { return bixa; }
	[SpecialName]
	public void set_Packed(ushort value) { bixa = value; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator ==(PackedColor a, PackedColor b) => a.Equals(b);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator !=(PackedColor a, PackedColor b) => !a.Equals(b);

	public readonly IValueInfo<PackedColor> CreateInfo() => new PackedColorInfo();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFirstVector(Vector4 rgba) => SetSecondVector(rgba);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public readonly Vector4 GetFirstVector() => GetSecondVector();
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetSecondVector(Vector4 rgba) {
		var rgb = new Vector3(rgba.X, rgba.Y, rgba.Z);
		set_Packed(Pack(ref rgb));
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public readonly Vector4 GetSecondVector() => new Vector4(ToVector3(), 1);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(Rgba8Pixel syntax) => SetSecondVector(syntax.GetSecondVector());
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(RgbColor4 syntax) => SetSecondVector(syntax.GetSecondVector());
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(Rgb8Pixel rectangle) => SetFirstVector(rectangle.GetFirstVector());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(Pixel annotation) => SetSecondVector(annotation.GetSecondVector());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(HsvColor2 annotationSyntax) => SetSecondVector(annotationSyntax.GetSecondVector());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(PixelColor border) => SetFirstVector(border.GetFirstVector());
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(Gray16Pixel highlightingMode) => SetFirstVector(highlightingMode.GetFirstVector());
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(GrayAlphaPixelB setting) => SetFirstVector(setting.GetFirstVector());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(CmykColor annotationBorderStyle) => SetFirstVector(annotationBorderStyle.GetFirstVector());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(FontSpacing other) => SetFirstVector(other.GetFirstVector());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(ColorData graphicsState) => SetSecondVector(graphicsState.GetSecondVector());
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(ref ColorData graphicsState) => graphicsState.SetFirstVector(GetFirstVector());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(ColorSwatch widgetAnnotationSyntax) => SetFirstVector(widgetAnnotationSyntax.GetFirstVector());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(ColorTint displayDocumentSyntax) => SetFirstVector(displayDocumentSyntax.GetFirstVector());

	/// <summary>
	/// Unpacks each field and divides it by its maximum. For example, 0.5 grey packs to red 16,
	/// green 32 and blue 16, because Math.Round rounds 15.5 and 31.5 to the even value. That gives
	/// 33808, which reads back as about 0.516, 0.508 and 0.516.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public readonly Vector3 ToVector3() => new Vector3((get_Packed() >> 11 & 0b_1111_1) * (float)(1.0 / ((1 << 5) - 1)), (get_Packed() >> 5 & 0b_11_1111) * (float)(1.0 / ((1 << 6) - 1)), (get_Packed() & 0b_1111_1) * (float)(1.0 / ((1 << 5) - 1)));

	public override readonly bool Equals(object obj) {
		if (obj is PackedColor b) return Equals(b);
		return false;
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public readonly bool Equals(PackedColor other) => get_Packed().Equals(other.get_Packed());
	public override readonly string ToString() {
		var colorAsFloats = ToVector3();
		// The format arguments are passed in reverse component order: Z first, then Y, then X.
		return FormattableString.Invariant(FormattableStringFactory.Create(ResourceStrings.ResolveString(1898406814), colorAsFloats.Z, colorAsFloats.Y, colorAsFloats.X));
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override readonly int GetHashCode() => get_Packed().GetHashCode();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static ushort Pack(ref Vector3 rgb) {
		// Clamping comes before scaling so that an out-of-range component cannot produce a value
		// wider than its bit field. The masks in the next line guard the fields again.
		rgb = Vector3.Clamp(rgb, Vector3.Zero, Vector3.One);
		return (ushort)(((int)Math.Round(rgb.X * ((1 << 5) - 1)) & 0b1_1111) << 11 | ((int)Math.Round(rgb.Y * ((1 << 6) - 1)) & 0b11_1111) << 5 | (int)Math.Round(rgb.Z * ((1 << 5) - 1)) & 0b1_1111);
	}

	internal sealed class PackedColorInfo : IValueInfo<PackedColor> {
		public override RawDataSource GetDescriptor() => descriptor.Value;

		/// <summary>
		/// The descriptor is built once on first use and shared by every info instance, and the
		/// true flag makes that first build thread-safe.
		/// </summary>
		private readonly static System.Lazy<RawDataSource> descriptor = new(() => RawDataSource.aqaw<PackedColor>(AlphaMode2.None), true);
	}
}
