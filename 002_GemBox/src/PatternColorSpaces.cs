using System.Diagnostics;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

/// <summary>
/// Represents the special Pattern color space.
/// </summary>
sealed class PatternColorSpaces : PdfColorSpace
{
	/// <summary>
	/// Returns the name of this color space - "Pattern".
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly PdfName familyName = EnumHelper.ToPdfName<PdfColorSpaceFamily>(PdfColorSpaceFamily.Pattern);

	/// <summary>
	/// Initializes a new instance of the <see cref="PatternColorSpaces"/> class.
	/// </summary>
	private PatternColorSpaces() { }

	/// <summary>
	/// Returns the special Pattern color space.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PatternColorSpaces Instance = new PatternColorSpaces();

	/// <summary>
	/// Special space: a colour here is a pattern reference, not component values.
	/// </summary>
	internal override bool IsSpecial()
	{
		return true;
	}

	internal override ColorValue3 CreateDefaultColor()
	{
		return default;
	}

	/// <summary>
	/// Has no effect, because this space keeps no colour state.
	/// </summary>
	internal override void SetColor(ColorValue3 state)
	{
	}

	/// <summary>
	/// Gets the family of a color space.
	/// </summary>
	public override PdfColorSpaceFamily Family
	{
		get
		{
			return PdfColorSpaceFamily.Pattern;
		}
	}

	/// <summary>
	/// Gets the number of color components allowed for this color space.
	/// </summary>
	public override int ColorantCount
	{
		get
		{
			// There are no components; the colour is carried entirely by the pattern.
			return 0;
		}
	}

	internal override ColorValue4 GetColorType()
	{
		return ColorSpaceDefaults.EmptyColor;
	}

	internal override PdfBasicObject GetFamilyName()
	{
		return this.familyName;
	}

	internal override PdfBasicCollection Source
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// There is no RGB equivalent. All outputs are NaN and the result is false, so callers must
	/// check the return value.
	/// </summary>
	internal override bool TryGetComponents(ColorValue4 color, out double r, out double g, out double b)
	{
		r = g = b = double.NaN;
		return false;
	}

	/// <summary>
	/// Gets the name of the component at a specified index.
	/// </summary>
	internal override string GetComponentName(int index)
	{
		return string.Empty;
	}

	internal override bool IsValidForPattern(ColorValue4 color)
	{
		// A colour is valid only with zero components and a pattern set.
		return color.GetCount() == 0 && color.Pattern != null;
	}

	private protected override void WriteStroke(ContentWriter writer, ColorValue4 color)
	{
		// No component values are passed, only the pattern.
		writer.SetStrokeColor(null, color.Pattern);
	}

	private protected override void WriteFill(ContentWriter writer, ColorValue4 color)
	{
		writer.SetFillColor(null, color.Pattern);
	}
}
