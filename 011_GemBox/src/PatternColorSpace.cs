/*
 * Represents the Pattern color space as one shared instance with no color components. A color in
 * this space carries a pattern object instead of numbers, so the space reports no RGB equivalent
 * and keeps no cached value. Fill and stroke operations are written with a null value list plus
 * the color's pattern.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class PatternColorSpace : ColorSpace
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly BinarySequence descriptor = EnumMapper.ToInvCode<ColorSpaceKind>(ColorSpaceKind.Pattern);

	private PatternColorSpace() { }

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PatternColorSpace Instance = new();

	[SpecialName]
	internal override bool GetIsPattern() => true;

	[SpecialName]
	internal override ColorValue GetCachedValue() => default;

	[SpecialName]
	internal override void SetCachedValue(ColorValue value) { }

	[SpecialName]
	public override ColorSpaceKind GetValue() => ColorSpaceKind.Pattern;

	[SpecialName]
	public override int GetComponentCount() => 0;

	[SpecialName]
	internal override Color3 GetComponents() => ColorDefaults.Black;

	[SpecialName]
	internal override PdfValue GetColorSpaceName() => descriptor;

	internal override ObjectSource Source => null;

	internal override bool TryGetRgb(Color3 source, out double rc, out double gc, out double bc)
	{
		// A pattern has no RGB equivalent, so all three outputs are NaN and false is returned.
		rc = gc = bc = double.NaN;
		return false;
	}

	internal override string GetComponentName(int index) => string.Empty;

	/// <summary>
	/// A color counts as default only when it has zero components and a non-null pattern.
	/// </summary>
	internal override bool IsDefaultValue(Color3 sourceColor) =>
		sourceColor.GetComponentCount() == 0 && sourceColor.Pattern != null;

	private protected override void WriteFillValues(IGraphicsContext context, Color3 sourceColor) =>
		context.SetPositions((IList<double>)null, sourceColor.Pattern);

	private protected override void WriteStrokeValues(IGraphicsContext context, Color3 sourceColor) =>
		context.SetDashPattern((IList<double>)null, sourceColor.Pattern);
}
