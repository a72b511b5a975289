/*
 * Holds a single scalar as a 16-bit half-float bit pattern, encoded and decoded by
 * HalfFloatConverter. There are two encodings of the X component. The second vector stores X
 * unchanged. The first vector maps X from 0..1 to -1..1 (x*2-1) before storing it and reverses
 * that with (s+1)/2 when reading. Every SetFrom overload that reads another type takes that type's
 * first vector, so it always goes through the mapping. Reads return 0 for Y and Z and 1 for W.
 * Equality and hashing compare the stored bits.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal partial struct PackedScalar : IVectorStore {
	public PackedScalar(float g) : this() { set_Packed(HalfFloatConverter.ConvertToHalf(g)); }

	[SpecialName]
	public readonly ushort get_Packed() { return bjex; }
	[SpecialName]
	public void set_Packed(ushort value) { bjex = value; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator ==(PackedScalar a, PackedScalar b) => a.Equals(b);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator !=(PackedScalar a, PackedScalar b) => !a.Equals(b);

	public IValueInfo<PackedScalar> CreateInfo() => new PackedScalarInfo();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFirstVector(Vector4 rgba) {
		float gray = rgba.X;
		// For example, an input of 0.75 is stored as 0.5 and GetFirstVector gives back 0.75. An
		// input of 0 is stored as -1.
		gray = gray * 2 - 1;
		set_Packed(HalfFloatConverter.ConvertToHalf(gray));
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public readonly Vector4 GetFirstVector() => new ((GetScalar() + 1) / 2, 0, 0, 1);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetSecondVector(Vector4 rgba) => set_Packed(HalfFloatConverter.ConvertToHalf(rgba.X));
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public readonly Vector4 GetSecondVector() => new(GetScalar(), 0, 0, 1);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(Rgba8Pixel syntax) => SetFirstVector(syntax.GetFirstVector());
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(Rgb8Pixel rectangle) => SetFirstVector(rectangle.GetFirstVector());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(Pixel annotation) => SetFirstVector(annotation.GetFirstVector());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(HsvColor2 annotationSyntax) => SetFirstVector(annotationSyntax.GetFirstVector());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(RgbColor4 syntax) => SetFirstVector(syntax.GetFirstVector());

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
	public void SetFrom(ColorData graphicsState) => SetFirstVector(graphicsState.GetFirstVector());
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(ref ColorData graphicsState) => graphicsState.SetFirstVector(GetFirstVector());


	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(ColorSwatch widgetAnnotationSyntax) => SetFirstVector(widgetAnnotationSyntax.GetFirstVector());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetFrom(ColorTint displayDocumentSyntax) => SetFirstVector(displayDocumentSyntax.GetFirstVector());


	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public readonly float GetScalar() => HalfFloatConverter.ConvertToSingle(get_Packed());

	public override readonly bool Equals(object obj) {
		if (obj is PackedScalar b) return Equals(b);
		return false;
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public readonly bool Equals(PackedScalar other) => get_Packed().Equals(other.get_Packed());
	public override readonly string ToString() => FormattableString.Invariant(FormattableStringFactory.Create(ResourceStrings.ResolveString(1898406000), GetScalar()));
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override readonly int GetHashCode() => get_Packed().GetHashCode();

	internal sealed class PackedScalarInfo : IValueInfo<PackedScalar> {
		public override RawDataSource GetDescriptor() => descriptor.Value;

		/// <summary>
		/// The descriptor is built lazily and thread-safely on first use and is shared by all info
		/// instances.
		/// </summary>
		private readonly static System.Lazy<RawDataSource> descriptor = new(() => RawDataSource.aqaw<PackedScalar>(AlphaMode2.None), true);
	}
}
