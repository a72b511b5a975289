/*
 * Builds a standalone TextCharacterFormatData snapshot of this character format by reading values
 * through the public properties and the raw font and language getters.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Presentation
{
	/// <inheritdoc/>
	public sealed partial class TextCharacterFormat
	{
		#region Public methods

		/// <summary>
		/// Returns a copy of the format data.
		/// </summary>
		/// <returns>A copy of the format data.</returns>
		internal TextCharacterFormatData Clone3(CloneContext context)
		{
			// Properties apply their defaults, so an unset Bold or Size becomes false or
			// DefaultSize in the copy, while fonts and language stay null when unset. The
			// underline fill is copied only when an underline style is set. Hyperlinks are cloned
			// with the context only when their action type is not None; otherwise those entries
			// stay null.
			var data = new TextCharacterFormatData
			{
				LatinFont = GetLatinFont(),
				EastAsianFont = GetEastAsianFont(),
				ComplexScriptFont = GetComplexScriptFont(),
				SymbolFont = GetSymbolFont(),

				Bold = this.Bold,
				Italic = this.Italic,
				Size = (long)this.Size,
				Underline = (UnderlineType)this.UnderlineStyle,
				Strikethrough = (StrikeStyle)this.Strikethrough,
				Baseline = this.Offset,
				Capitalization = (CapitalizationType)this.Caps,
				NormalizeHeights = this.EqualizeCharacterHeight,
				Spacing = (long)this.Spacing,
				Kerning = (long)this.Kerning,
				Fill = Fill.CopyData(),
				Outline = Outline.CloneData(),
				UnderlineFill = UnderlineStyle != UnderlineStyle.None ? UnderlineFill.CopyData() : null,
				ClickHyperlink = Action.Click.ActionType != ActionType.None ? Action.Click.GetData().Clone(context) : null,
				MouseOverHyperlink = Action.Hover.ActionType != ActionType.None ? Action.Hover.GetData().Clone(context) : null,
				Language = GetLanguage()
			};

			return data;
		}
		#endregion
	}
}
