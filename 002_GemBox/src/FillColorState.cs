/*
 * Keeps the fill part of graphics state: a color space, its component values, an alpha, and flags
 * recording whether color or alpha was set. Each setter stores through the inherited ahaq helper
 * and then ORs in its flag; only ResetAlpha clears one. Equality and hashing use all four fields,
 * so states differing only in flags are unequal.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;

internal sealed class FillColorState : CacheableItem<FillColorState> {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly FillColorState Default;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfColorSpace colorSpace = null;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ColorValue4 colorValue = null;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double alpha;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ChangeFlags changes = ChangeFlags.None;

	private FillColorState() { }

	static FillColorState() {
		// Default starts as the gray space at its default values, alpha 1 and no flags.
		FillColorState state = new FillColorState();
		state.colorSpace = DeviceGrayColorSpace.Instance;
		state.colorValue = DeviceGrayColorSpace.Instance.GetDefaultComponentRange();
		state.alpha = 1.0;
		state.changes = ChangeFlags.None;
		state.aham(true);
		Default = state;
	}

	internal Brush4 CreatePaint(ContentRenderer renderer) {
		// Alpha travels beside the color rather than inside it; the third argument is a fixed 0.0.
		return ToPdfColor().blla(alpha, renderer, 0.0);
	}

	protected override ApplyScope GetPaintMode() {
		return ApplyScope.Fill;
	}

	public PdfColorSpace GetColorSpace() {
		return colorSpace;
	}

	public void SetColorSpace(PdfColorSpace value) {
		ahaq(ref colorSpace, value);
		changes |= ChangeFlags.Color;
	}

	public ColorValue4 GetColorValue() {
		return colorValue;
	}

	public void SetColorValue(ColorValue4 value) {
		ahaq(ref colorValue, value);
		changes |= ChangeFlags.Color;
	}

	public double GetAlpha() {
		return alpha;
	}

	public void SetAlpha(double value) {
		ahaq(ref alpha, value);
		changes |= ChangeFlags.Alpha;
	}

	public PdfColor ToPdfColor() {
		return new PdfColor(colorSpace, colorValue);
	}

	public void SetColor(PdfColor color) {
		ahaq(ref colorSpace, color.Space);
		colorValue = color.blle();
		changes |= ChangeFlags.Color;
	}

	public bool IsDefaultColor() {
		// Pattern colors always count as default; any other color must equal its space's default
		// range.
		return colorValue.IsPatternColor() || colorValue.Equals(colorSpace.GetDefaultComponentRange());
	}

	public bool HasChange(ChangeFlags flags) {
		// True if any requested bit is set. With changes = Color, HasChange(Color | Alpha) is true
		// while LacksChange(Color | Alpha) is false.
		return (changes & flags) != 0;
	}

	public bool LacksChange(ChangeFlags flags) {
		return (changes & flags) == 0;
	}

	public void AddChange(ChangeFlags flags) {
		ahaq(ref changes, changes | flags);
	}

	internal void ResetAlpha() {
		// Restores Default's alpha of 1.0 and also clears the Alpha bit.
		ahaq(ref alpha, Default.alpha);
		changes &= ~ChangeFlags.Alpha;
	}

	protected override bool __n4dbeefa048b35be827c07cb2(FillColorState other) {
		return changes == other.changes && colorSpace == other.colorSpace && Comparers.Comparer2.Equals(alpha, other.alpha) && colorValue.Equals(other.colorValue);
	}

	protected override void AppendHashCode(ref HashCode hash) {
		hash.Add(colorSpace.GetHashCode());
		colorValue.AddHashComponents(ref hash);
		hash.Add(Comparers.Comparer2.GetHashCode(alpha));
		hash.Add((int)changes);
	}

	protected override void LoadFrom(PdfDocumentCopier copier) {
		// A null copier leaves the space and values untouched.
		if (copier != null) {
			PdfColor.bllh(ref colorSpace, ref colorValue, copier);
		}
	}

	/// <summary>
	/// Powers of two, so Color and Alpha combine in one value.
	/// </summary>
	internal enum ChangeFlags {
		None = 0,
		Color = 1,
		Alpha = 2
	}
}
