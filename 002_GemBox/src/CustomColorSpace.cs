/*
 * A ColorFormat2 that carries only a component count and its transform list. It reports the RgbHex
 * model and the Custom named color, resolves to an opaque ColorValue built from the count, and
 * clones with new transforms while keeping the count.
 */
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Content.Colors;

internal sealed class CustomColorSpace : ColorFormat2 {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int componentCount;

	public CustomColorSpace(int count, global::System.Collections.Generic.IList<ColorTransform2> transforms)
		: base(transforms) {
		componentCount = count;
	}

	public int GetComponentCount() {
		return componentCount;
	}

	public override ColorSpaceKind GetColorModel() {
		return ColorSpaceKind.RgbHex;
	}

	public override NamedColor __ndafbe772550d575145eb9e85() {
		return NamedColor.Custom;
	}

	protected override ColorValue __n9deba29f6a23d31568793c9d(ISourceResolver resolver) {
		// Opacity is fixed at 1.0, the component count is what goes to SetRgb, and the resolver is
		// not used.
		ColorValue color = new ColorValue();
		color.SetOpacity(1.0);
		color.SetRgb(GetComponentCount());
		return color;
	}

	protected override ColorFormat2 CloneWith(global::System.Collections.Generic.IList<ColorTransform2> transforms) {
		return new CustomColorSpace(GetComponentCount(), transforms);
	}

	protected override bool __n4dbeefa048b35be827c07cb2(ColorFormat2 other) {
		ColorSpaceKind kind = other.GetColorModel();
		// Matches only when the other model's numeric value is 2 or less or is Preset, and the
		// base comparison also agrees.
		return ((uint)kind <= 2u || kind == ColorSpaceKind.Preset) && base.__n4dbeefa048b35be827c07cb2(other);
	}

	protected override int ComputeHashCode() {
		return (int)HashHelper.anok(aosm(null).ToArgb());
	}

	public override string ToString() {
		return string.Format(format: ResourceStrings.ResolveString(1898179267), arg0: GetColorModel(), arg1: GetComponentCount());
	}
}
