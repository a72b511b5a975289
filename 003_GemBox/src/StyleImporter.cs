/*
 * Turns CSS-like style text on a tree of FontFamilyInfo nodes into GemBox cell, column, row, font
 * and drawing text formats. The public Apply and Read methods read values from the node (its
 * indexer, dbji, dbiz or the attribute object from dbis()) and pass each one to a Try parser that
 * returns false when the text is not recognised, so the target property is left unchanged. Sizes,
 * lengths, border widths and colors go through four static caches keyed by the raw text. The first
 * three caches hold resolver delegates, not values, so text is parsed once while results that
 * depend on a node's font size are worked out again for each node. Font sizes are kept in twips
 * and converted to points or pixels only at the point of use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Drawing;

internal static class StyleImporter
{
	/// <summary>
	/// Maps a font-size text to a resolver that is run against the node being styled, because
	/// relative sizes need that node's ancestors. The same text always gives the same delegate, so
	/// a resolver must not hold per-node state.
	/// </summary>
	private static readonly BoundedCache<string, Func<FontFamilyInfo, double?>>
		FontSizeCache=new BoundedCache<string, Func<FontFamilyInfo, double?>>(50, 0, int.MaxValue, 1024, null, null, null);

	/// <summary>
	/// The key holds the target unit and the unitless flag as well as the text, because
	/// CreateLengthResolver converts to that unit up front and only accepts a bare number when the
	/// flag is set; keying on text alone would hand back a resolver built for another unit.
	/// </summary>
	private static readonly BoundedCache<Tuple<string, LengthUnit, bool>, Func<FontFamilyInfo, double?>>
		LengthCache=new BoundedCache<Tuple<string, LengthUnit, bool>, Func<FontFamilyInfo, double?>>(50, 0, int.MaxValue, 1024, null, null, null);

	/// <summary>
	/// Caches border-width resolvers; a width given relative to font size depends on the node and
	/// is evaluated on each call.
	/// </summary>
	private static readonly BoundedCache<string, Func<FontFamilyInfo, LineStyle?>> LineStyleCache
		=new BoundedCache<string, Func<FontFamilyInfo, LineStyle?>>(50, 0, int.MaxValue, 1024, null, null, null);

	/// <summary>
	/// Colors do not depend on any node, so the parsed value itself is cached, including null for
	/// text that failed to parse.
	/// </summary>
	private static readonly BoundedCache<string, SpreadsheetColor?> ColorCache=new BoundedCache<string, SpreadsheetColor?>(50, 0, int.MaxValue, 1024, null, null, null);

	/// <summary>
	/// The values equal the fixed results in CreateFontSizeResolver and are in the same twip scale,
	/// so keyword sizes read from attributes match sizes from style text.
	/// </summary>
	private static readonly Dictionary<string, double> HtmlFontSizes=new Dictionary<string, double>
		{
			{StringTable.GetLabel(-535703666), 160}, {StringTable.GetLabel(-535604531), 160}, {StringTable.GetLabel(-535504709), 200}, {StringTable.GetLabel(-535504717), 240}, {StringTable.GetLabel(-535651646), 280}, {StringTable.GetLabel(-535504725), 360},
			{StringTable.GetLabel(-535504733), 480}
		};

	/// <summary>
	/// Whitespace, line breaks and double quotes are trimmed from each comma-separated font name,
	/// so a quoted family name is returned without its quotes.
	/// </summary>
	private static readonly char[] FontNameTrimChars=new char[] {'\r', '\n', '\t', ' ', '"'};

	/// <summary>
	/// Any key not in the table gives 240, the same value the node walk in TryGetParentFontSize
	/// falls back to when no ancestor sets a size.
	/// </summary>
	private static double GetHtmlFontSize(string size)
	{
		double val;
		if (!HtmlFontSizes.TryGetValue(size, out val))
			return 240;

		return val;
	}

	/// <summary>
	/// Resolves the font size of element from the text under the font-size label, in twips. The
	/// resolver may walk up through ancestors, and a null result becomes false with size 0.
	/// </summary>
	private static bool TryGetFontSize(FontFamilyInfo element, out double size)
	{
		var val=FontSizeCache.bwdn(element[StringTable.GetLabel(-535793782)], CreateFontSizeResolver)(element);
		size=val.GetValueOrDefault();
		return val.HasValue;
	}

	/// <summary>
	/// Parsing happens once for each (text, unit, allowUnitless) triple; the cached resolver then
	/// runs against element. Both failure and a real zero give length 0, so the return value is the
	/// only way to tell them apart.
	/// </summary>
	private static bool TryGetLength(string text, FontFamilyInfo element, LengthUnit unit, out double length, bool allowUnitless)
	{
		var key=Tuple.Create(text, unit, allowUnitless);
		var val=LengthCache.bwdn(key, k => CreateLengthResolver(k.Item1, k.Item2, k.Item3))(element);
		length=val.GetValueOrDefault(0);
		return val.HasValue;
	}

	/// <summary>
	/// On failure color is set to the Empty named color, not a default struct, so callers that
	/// ignore the return value still get a defined value.
	/// </summary>
	private static bool TryGetColor(string text, out SpreadsheetColor color)
	{
		var val=ColorCache.bwdn(text, ParseColor);
		color=val.HasValue ? val.GetValueOrDefault() : SpreadsheetColor.FromName(ColorName.Empty);
		return val.HasValue;
	}

	/// <summary>
	/// On failure lineStyle is the default LineStyle value; callers test the return value before
	/// using it.
	/// </summary>
	private static bool TryGetBorderWidth(string text, FontFamilyInfo element, out LineStyle lineStyle)
	{
		var val=LineStyleCache.bwdn(text, CreateLineStyleResolver)(element);
		lineStyle=val.GetValueOrDefault();
		return val.HasValue;
	}

	/// <summary>
	/// Accepts only plain integers from 0 to 255 in invariant culture, so "256" or "1.5" fails and
	/// the whole color is rejected.
	/// </summary>
	private static bool TryParseByte(string text, out byte value) => byte.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);

	/// <summary>
	/// Maps a unit label to a LengthUnit that LengthUnitConverter can convert directly. Units that
	/// depend on a font size are not handled here; the resolvers test for them after this returns
	/// false.
	/// </summary>
	private static bool TryGetLengthUnit(string text, out LengthUnit unit)
	{
		bool result;
		if (text == StringTable.GetLabel(-535810400))
		{
			unit=LengthUnit.Point;
			result=true;
		}
		else if (text == StringTable.GetLabel(-535800007))
		{
			unit=LengthUnit.Pixel;
			result=true;
		}
		else if (text == StringTable.GetLabel(-535810334))
		{
			unit=LengthUnit.Inch;
			result=true;
		}
		else if (text == StringTable.GetLabel(-535805265))
		{
			unit=LengthUnit.Centimeter;
			result=true;
		}
		else if (text == StringTable.GetLabel(-535800041))
		{
			unit=LengthUnit.Millimeter;
			result=true;
		}
		else
		{
			unit=LengthUnit.Point;
			result=false;
		}

		return result;
	}

	/// <summary>
	/// Returns the nearest node, starting with element itself and then following dbit() links, for
	/// which dbjf reports the font-size label; null when none does.
	/// </summary>
	private static FontFamilyInfo FindFontSizeOwner(FontFamilyInfo element)
	{
		for (var node=element; node != null; node=node.dbit())
			if (node.dbjf(StringTable.GetLabel(-535793782)))
				return node;

		return null;
	}

	/// <summary>
	/// Builds a resolver that gives a font size in twips. Seven keyword labels map to fixed sizes.
	/// A number with a known unit is converted once and captured, and zero gives 0 whatever the
	/// unit. Two unit labels scale the size inherited by the nearest owner: one multiplies by num,
	/// the other by num/100. Anything else resolves to null.
	/// </summary>
	private static Func<FontFamilyInfo, double?> CreateFontSizeResolver(string text)
	{
		if (text == StringTable.GetLabel(-535791807))
			return node => 160;

		if (text == StringTable.GetLabel(-535791833))
			return node => 160;

		if (text == StringTable.GetLabel(-535791809))
			return node => 200;

		if (text == StringTable.GetLabel(-535791864))
			return node => 240;

		if (text == StringTable.GetLabel(-535791764))
			return node => 280;

		if (text == StringTable.GetLabel(-535791980))
			return node => 360;

		if (text == StringTable.GetLabel(-535791938))
			return node => 480;

		double num;
		if (TokenReader.bwuq(text, out num, out var unitText))
		{
			// Zero is caught before the unit test, so "0" followed by any text, including an
			// unknown unit, still resolves.
			if (num == 0)
				return node => 0;

			LengthUnit unit;
			if (TryGetLengthUnit(unitText, out unit))
			{
				// num is converted before the lambda captures it, so the conversion is done once
				// per cached text and not on every call.
				num=LengthUnitConverter.Convert(num, unit, LengthUnit.Twip);
				return node => num;
			}

			// Uses the owner's parent size, not the owner's own size: if the owner is the node
			// being resolved, reading its own value would send this same resolver into endless
			// recursion. With an inherited size of 240 and num 1.5 the result is 360.
			if (unitText == StringTable.GetLabel(-535800034))
				return node => {
					if (!TryGetParentFontSize(FindFontSizeOwner(node), out var value))
						return null;

					return value*num;
				};

			// Divides by 100 before scaling, so num 150 with an inherited 240 gives 240 × 1.5 =
			// 360.
			if (unitText == StringTable.GetLabel(-535705217))
				return node => {
					if (!TryGetParentFontSize(FindFontSizeOwner(node), out var value))
						return null;

					return value*(num/100);
				};
		}

		return (Func<FontFamilyInfo, double?>)(node => (double?) null);
	}

	/// <summary>
	/// Starts one step above element and returns the size of the first ancestor that has the
	/// font-size label, resolving it recursively. When element is null or no ancestor has the
	/// label, the result is 240 with true, so a relative size at the top of the tree still
	/// resolves.
	/// </summary>
	private static bool TryGetParentFontSize(FontFamilyInfo element, out double size)
	{
		for (var node=element?.dbit(); node != null; node=node.dbit())
			if (node.dbjf(StringTable.GetLabel(-535793782)))
				return TryGetFontSize(node, out size);

		size=240;
		return true;
	}

	/// <summary>
	/// Builds a resolver that gives a length in targetUnit. A known unit is converted once; one
	/// unit label scales the node's own font size, converted from twips, by num. A bare number is
	/// read as pixels only when allowUnitless is set and the text did not parse as
	/// number-plus-unit. Anything else gives null.
	/// </summary>
	private static Func<FontFamilyInfo, double?> CreateLengthResolver(string text, LengthUnit targetUnit, bool allowUnitless)
	{
		double num;
		string unitText;
		if (TokenReader.bwuq(text, out num, out unitText))
		{
			// A zero length is returned before the unit is checked, so it holds for any unit text.
			if (num == 0)
				return node => 0;

			LengthUnit unit;
			if (TryGetLengthUnit(unitText, out unit))
			{
				num=LengthUnitConverter.Convert(num, unit, targetUnit);
				return node => num;
			}

			if (unitText == StringTable.GetLabel(-535800034))
				return node => {
					if (!TryGetFontSize(node, out var value))
						return null;

					return LengthUnitConverter.Convert(value, LengthUnit.Twip, targetUnit)*num;
				};
		}
		else if (allowUnitless && TokenReader.bwup(text, out num))
			return node => LengthUnitConverter.Convert(num, LengthUnit.Pixel, targetUnit);

		return (Func<FontFamilyInfo, double?>)(node => (double?) null);
	}

	/// <summary>
	/// Parses a color from hex, from two functional forms with three or four comma-separated parts,
	/// from the NamedColors table, or from one keyword that gives white with alpha 0. The text must
	/// pass TokenReader.bwur and must not start with the label checked on the same line; otherwise
	/// the result is null.
	/// </summary>
	private static SpreadsheetColor? ParseColor(string value)
	{
		int index=0;
		if (TokenReader.bwur(value, ref index, out var text) && !value.StartsWith(StringTable.GetLabel(-535803886), StringComparison.OrdinalIgnoreCase))
		{
			if (value[0] == '#')
			{
				// A three-digit hex form has each digit doubled, so "#1a2" becomes "11aa22" and
				// gives red 0x11, green 0xaa, blue 0x22.
				value=value.Substring(1);
				if (value.Length == 3)
					value=new string(new char[] {value[0], value[0], value[1], value[1], value[2], value[2]});

				if (int.TryParse(value, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out var result))
					return SpreadsheetColor.FromArgb(result>>16&255, result>>8&255, result&255);

				return null;
			}

			if (value.StartsWith(StringTable.GetLabel(-535372361), StringComparison.OrdinalIgnoreCase)
				&& StringHelper.cuzx(value, ')'))
			{
				// Drops four leading characters and the last one, then requires exactly three
				// comma parts that are each a byte; any extra or bad part makes the whole value
				// null.
				var parts=text.Substring(4, value.Length-5).Split(',');
				if (parts.Length == 3
					&& TryParseByte(parts[0], out var red)
					&& TryParseByte(parts[1], out var green)
					&& TryParseByte(parts[2], out var blue))
					return SpreadsheetColor.FromArgb(red, green, blue);

				return null;
			}

			if (value.StartsWith(StringTable.GetLabel(-535804109), StringComparison.OrdinalIgnoreCase)
				&& StringHelper.cuzx(value, ')'))
			{
				// The four-part form drops five leading characters and the last one. It needs
				// three byte parts and a numeric fourth part, which is limited to the range 0 to
				// 1.
				var parts=text.Substring(5, value.Length-6).Split(',');
				if (parts.Length == 4
					&& TryParseByte(parts[0], out var red)
					&& TryParseByte(parts[1], out var green)
					&& TryParseByte(parts[2], out var blue)
					&& TokenReader.bwup(parts[3], out var alpha))
				{
					if (alpha<0)
						alpha=0;
					else if (alpha>1)
						alpha=1;
					// Alpha is scaled to 0–255 and rounded half up: 0.5 gives (byte)128.0 = 128,
					// and any input above 1 was limited to 1 first, giving 255.
					return SpreadsheetColor.FromArgb(ColorMath.avbq((byte)(alpha*255+0.5), red, green, blue));
				}

				return null;
			}

			// Named colors are stored as packed 0xRRGGBB integers and unpacked the same way as the
			// hex form.
			if (NamedColors.sbm.TryGetValue(value, out var rgb))
				return SpreadsheetColor.FromArgb(rgb>>16&255, rgb>>8&255, rgb&255);

			if (text.Equals(StringTable.GetLabel(-535797417), StringComparison.OrdinalIgnoreCase))
				return SpreadsheetColor.FromArgb(ColorMath.avbq(0, 255, 255, 255));
		}

		return null;
	}

	/// <summary>
	/// Takes the first comma-separated family that is not empty after trimming, so for ` , "Body
	/// Font", serif` the blank first part is skipped and the result is `Body Font`. Fallback
	/// families are never used.
	/// </summary>
	private static bool TryGetFontName(string text, out string name)
	{
		foreach (var part in text.Split(','))
		{
			var trimmed=part.Trim(FontNameTrimChars);
			if (trimmed.Length>0)
			{
				name=trimmed;
				return true;
			}
		}

		name=null;
		return false;
	}

	/// <summary>
	/// Four labels give a single underline and one gives a double underline; any other text returns
	/// false, so the current underline is left as it is.
	/// </summary>
	private static bool TryGetUnderlineStyle(string text, out UnderlineStyle underline)
	{
		bool result;
		if ((text == StringTable.GetLabel(-535367285)) || (text == StringTable.GetLabel(-535366038)) || (text == StringTable.GetLabel(-535366041)) || (text == StringTable.GetLabel(-535365293)))
		{
			underline=UnderlineStyle.Single;
			result=true;
		}
		else if (text == StringTable.GetLabel(-535365228))
		{
			underline=UnderlineStyle.Double;
			result=true;
		}
		else
		{
			underline=UnderlineStyle.None;
			result=false;
		}

		return result;
	}

	/// <summary>
	/// Two labels both give Center. Unknown text reports Left with false, so callers must check the
	/// return value and not the out value.
	/// </summary>
	private static bool TryGetHorizontalAlignment(string text, out HorizontalAlignmentStyle alignment)
	{
		bool result;
		if (text == StringTable.GetLabel(-535371715))
		{
			alignment=HorizontalAlignmentStyle.Left;
			result=true;
		}
		else if (text == StringTable.GetLabel(-535372254))
		{
			alignment=HorizontalAlignmentStyle.Right;
			result=true;
		}
		else if ((text == StringTable.GetLabel(-535371681)) || (text == StringTable.GetLabel(-535365830)))
		{
			alignment=HorizontalAlignmentStyle.Center;
			result=true;
		}
		else if (text == StringTable.GetLabel(-535436644))
		{
			alignment=HorizontalAlignmentStyle.Justify;
			result=true;
		}
		else
		{
			alignment=HorizontalAlignmentStyle.Left;
			result=false;
		}

		return result;
	}

	/// <summary>
	/// Five labels give Thin. One label succeeds with None: ApplyCellStyle then records None for
	/// that side and ApplyBorders skips it, in the same way as an unknown style.
	/// </summary>
	private static bool TryGetBorderStyle(string text, out LineStyle lineStyle)
	{
		if (text == StringTable.GetLabel(-535367285) || text == StringTable.GetLabel(-535365205) || text == StringTable.GetLabel(-535366542)
			|| text == StringTable.GetLabel(-535365247) || text == StringTable.GetLabel(-535365186))
		{
			lineStyle=LineStyle.Thin;
			return true;
		}

		if (text == StringTable.GetLabel(-535366041))
		{
			lineStyle=LineStyle.Dashed;
			return true;
		}

		if (text == StringTable.GetLabel(-535365228))
		{
			lineStyle=LineStyle.DoubleLine;
			return true;
		}

		if (text == StringTable.GetLabel(-535366038))
		{
			lineStyle=LineStyle.Dotted;
			return true;
		}

		if (text == StringTable.GetLabel(-535672395))
		{
			lineStyle=LineStyle.None;
			return true;
		}

		lineStyle=LineStyle.None;
		return false;
	}

	/// <summary>
	/// Two labels are claimed here with Center and false, so a cell or column keeps its current
	/// vertical alignment for them. All other text goes to TryGetVerticalAlignment, which would map
	/// those same two labels to Bottom and Top.
	/// </summary>
	private static bool TryGetCellVerticalAlignment(string text, out VerticalAlignmentStyle alignment)
	{
		bool result;
		if ((text == StringTable.GetLabel(-535373775)) || (text == StringTable.GetLabel(-535365864)))
		{
			alignment=VerticalAlignmentStyle.Center;
			result=false;
		}
		else
			result=TryGetVerticalAlignment(text, out alignment);

		return result;
	}

	private static bool TryGetVerticalAlignment(string text, out VerticalAlignmentStyle alignment)
	{
		if (text == StringTable.GetLabel(-535371742) || text == StringTable.GetLabel(-535793765)
			|| text == StringTable.GetLabel(-535373775) || text == StringTable.GetLabel(-535504694))
		{
			alignment=VerticalAlignmentStyle.Bottom;
			return true;
		}

		if (text == StringTable.GetLabel(-535504677) || text == StringTable.GetLabel(-535371736) || text == StringTable.GetLabel(-535365864))
		{
			alignment=VerticalAlignmentStyle.Top;
			return true;
		}

		if (text == StringTable.GetLabel(-535365830) || text == StringTable.GetLabel(-535371681))
		{
			alignment=VerticalAlignmentStyle.Center;
			return true;
		}

		alignment=VerticalAlignmentStyle.Top;
		return false;
	}

	/// <summary>
	/// Reads a weight between 100 and 1000. Two labels give fixed weights of 400 and 700. Two
	/// relative labels take the weight of the dbit() node and step it down or up by 100, but only
	/// while the result stays inside the range: a parent weight of 150 stays 150, and 950 stays 950
	/// when stepping up. If the parent cannot be resolved the result is false.
	/// </summary>
	private static bool TryGetFontWeight(FontFamilyInfo element, out double weight)
	{
		string text=element[StringTable.GetLabel(-535804015)];
		if (text == StringTable.GetLabel(-535371339))
		{
			weight=400;
			return true;
		}
		
		if (text == StringTable.GetLabel(-535399269))
		{
			weight=700;
			return true;
		}

		if (text == StringTable.GetLabel(-535369977))
		{
			if (!TryGetFontWeight(element.dbit(), out weight))
				return false;
			if ((weight-100)>=100)
				weight=weight-100;
			return true;
		}

		if (text == StringTable.GetLabel(-535369974))
		{
			if (!TryGetFontWeight(element.dbit(), out weight))
				return false;
			if ((weight+100)<=1000)
				weight=weight+100;
			return true;
		}

		// An out-of-range number such as 1200 still sets weight but returns false, so the caller
		// ignores it.
		return TokenReader.bwup(text, out weight) && weight >= 100 && weight <= 1000;
	}

	/// <summary>
	/// Maps a pixel width to a line style: up to 1 gives Thin, 3 or more gives Thick, and anything
	/// between, such as 2, gives Medium.
	/// </summary>
	private static LineStyle GetLineStyleFromWidth(double width)
	{
		if (width<=1)
			return LineStyle.Thin;
		if (width>=3)
			return LineStyle.Thick;

		return LineStyle.Medium;
	}

	/// <summary>
	/// Turns border-width text into a LineStyle. Three keyword labels give fixed styles. A zero
	/// number gives None with any unit. A known unit is converted to pixels and classed once when
	/// the resolver is built. Unknown text resolves to null.
	/// </summary>
	private static Func<FontFamilyInfo, LineStyle?> CreateLineStyleResolver(string text)
	{
		double num;
		if (text == StringTable.GetLabel(-535399274))
			return node => LineStyle.Thin;

		if (text == StringTable.GetLabel(-535791864))
			return node => LineStyle.Medium;

		if (text == StringTable.GetLabel(-535366018))
			return node => LineStyle.Thick;

		if (TokenReader.bwuq(text, out num, out var unitText))
		{
			if (num == 0)
				return node => LineStyle.None;

			LengthUnit unit;
			if (TryGetLengthUnit(unitText, out unit))
			{
				LineStyle ls=GetLineStyleFromWidth(LengthUnitConverter.Convert(num, unit, LengthUnit.Pixel));
				return node => ls;
			}

			if (unitText == StringTable.GetLabel(-535800034))
				return node => {
					if (!TryGetFontSize(node, out var value))
						return null;

					// An em width converts the font size from twips to pixels and multiplies it by
					// the factor before the pixel thresholds are applied.
					return GetLineStyleFromWidth(LengthUnitConverter.Convert(value, LengthUnit.Twip, LengthUnit.Pixel)*num);
				};
		}

		return (Func<FontFamilyInfo, LineStyle?>)(node => (LineStyle?) null);
	}

	/// <summary>
	/// Used when the attribute object from dbis() has the given attribute: it takes the text from
	/// dayk(), adds a separator label when that text is non-empty and does not end in ';', then
	/// appends property, a label, the attribute value and a closing label. The result is written
	/// back with dayu, so later reads through the node's style lookups can see it.
	/// </summary>
	private static void CopyAttributeToStyle(string attribute, string property, FontFamilyInfo element)
	{
		if (element.dbis().dayq(attribute))
		{
			var text=element.dbis().dayk();
			if (!string.IsNullOrEmpty(text) && text[text.Length-1] != ';')
				text+=StringTable.GetLabel(-535713547);

			text=text+property+StringTable.GetLabel(-535622782)+element.dbis().dayr(attribute)+StringTable.GetLabel(-535713547);
			element.dbis().dayu(StringTable.GetLabel(-535819276), text);
		}
	}

	/// <summary>
	/// Converts pixel padding to an indent count by dividing by the converted value of crkb()*3
	/// device pixels and rounding half up; if that divisor is 7, padding 20 gives 20/7 + 0.5 ≈
	/// 3.36, which becomes 3. Only Left uses left padding and only Right uses right padding; any
	/// other alignment ignores both.
	/// </summary>
	private static void ApplyIndent(CellStyle style, ExcelCell cell, int leftPadding, int rightPadding)
	{
		switch (style.HorizontalAlignment)
		{
			case HorizontalAlignmentStyle.Left:
				if (leftPadding != 0)
					style.Indent=(int) ((double) leftPadding/LengthUnitConverter.Convert(cell.Parent.Parent.crkb()*3, LengthUnit.DevicePixel, LengthUnit.Pixel)+0.5);
				break;
			case HorizontalAlignmentStyle.Right:
				if (rightPadding != 0)
					style.Indent=(int) ((double) rightPadding/LengthUnitConverter.Convert(cell.Parent.Parent.crkb()*3, LengthUnit.DevicePixel, LengthUnit.Pixel)+0.5);
				break;
		}
	}

	/// <summary>
	/// For each side whose recorded style is not None, the recorded color is used unless it is
	/// empty. In that case the element's own color for that side is tried, and if that also fails
	/// to parse the side gets no border.
	/// </summary>
	private static void ApplyBorders(FontFamilyInfo element, CellStyle style, BorderDefinition borders)
	{
		if (borders.GetTopStyle() != LineStyle.None)
		{
			if (!borders.GetTopColor().IsEmpty)
				style.Borders.SetBorders(MultipleBorders.Top, borders.GetTopColor(), borders.GetTopStyle());
			else if (TryGetColor(element[StringTable.GetLabel(-535371080)], out var topColor))
				style.Borders.SetBorders(MultipleBorders.Top, topColor, borders.GetTopStyle());
		}

		if (borders.GetRightStyle() != LineStyle.None)
		{
			if (!borders.GetRightColor().IsEmpty)
				style.Borders.SetBorders(MultipleBorders.Right, borders.GetRightColor(), borders.GetRightStyle());
			else if (TryGetColor(element[StringTable.GetLabel(-535371089)], out var rightColor))
				style.Borders.SetBorders(MultipleBorders.Right, rightColor, borders.GetRightStyle());
		}

		if (borders.GetBottomStyle() != LineStyle.None)
		{
			if (!borders.GetBottomColor().IsEmpty)
				style.Borders.SetBorders(MultipleBorders.Bottom, borders.GetBottomColor(), borders.GetBottomStyle());
			else if (TryGetColor(element[StringTable.GetLabel(-535371064)], out var bottomColor))
				style.Borders.SetBorders(MultipleBorders.Bottom, bottomColor, borders.GetBottomStyle());
		}

		if (borders.GetLeftStyle() != LineStyle.None)
		{
			if (!borders.GetLeftColor().IsEmpty)
				style.Borders.SetBorders(MultipleBorders.Left, borders.GetLeftColor(), borders.GetLeftStyle());
			else if (TryGetColor(element[StringTable.GetLabel(-535371022)], out var leftColor))
				style.Borders.SetBorders(MultipleBorders.Left, leftColor, borders.GetLeftStyle());
		}
	}

	/// <summary>
	/// Sets size, name and color on font, then any legacy values from the attribute object. Each
	/// current value is read from font when it has its own value (the crnw() flags) and otherwise
	/// from style.Font. Because &amp;&amp; binds tighter than ||, a property is written whenever
	/// dbjh reports false for its label, and otherwise only when force or dbjg is true and the new
	/// value differs.
	/// </summary>
	public static void ApplyFontStyle(CellStyle style, ExcelFont font, FontFamilyInfo element, bool force)
	{
		if (TryGetFontSize(element, out var size))
		{
			if (!element.dbjh(StringTable.GetLabel(-535793782)) || (force || element.dbjg(StringTable.GetLabel(-535793782))) && size != (font.crnw().cmku().HasValue ? font.Size : style.Font.Size))
			{
				// Twip sizes are truncated, so a resolved 250.7 is stored as 250.
				font.Size=(int)size;
			}
		}

		if (TryGetFontName(element[StringTable.GetLabel(-535804802)], out var name))
		{
			if (!element.dbjh(StringTable.GetLabel(-535804802)) || (force || element.dbjg(StringTable.GetLabel(-535804802))) && !string.Equals(name, font.crnw().cmjy() != null ? font.Name : style.Font.Name, StringComparison.OrdinalIgnoreCase))
			{
				font.Name=name;
			}
		}

		if (TryGetColor(element[StringTable.GetLabel(-535795088)], out var color))
		{
			if (!element.dbjh(StringTable.GetLabel(-535795088)) || (force || element.dbjg(StringTable.GetLabel(-535795088))) && color != (font.crnw().cmkk().HasValue ? font.Color : style.Font.Color))
				font.Color=color;
		}

		// When the attribute object's daxz() matches this label, its attributes are applied after
		// the style values and override them without the force or dbjh checks. A keyword size goes
		// through the HtmlFontSizes table, and unknown keys give 240.
		if (element.dbis().daxz() == StringTable.GetLabel(-535712966))
		{
			if (element.dbis().dayq(StringTable.GetLabel(-535573419)))
			{
				size=GetHtmlFontSize(element.dbis().dayr(StringTable.GetLabel(-535573419)));
				if (size != (font.crnw().cmku().HasValue ? font.Size : style.Font.Size))
					font.Size=(int)size;
			}

			if (TryGetFontName(element.dbis().dayt(StringTable.GetLabel(-535399216), string.Empty), out name) && !string.Equals(name, font.crnw().cmjy() != null ? font.Name : style.Font.Name, StringComparison.OrdinalIgnoreCase))
				font.Name=name;

			if (TryGetColor(element.dbis().dayt(StringTable.GetLabel(-535795088), string.Empty), out color) && color != (font.crnw().cmkk().HasValue ? font.Color : style.Font.Color))
				font.Color=color;
		}
	}

	/// <summary>
	/// Applies vertical position and decoration from the text's own style, then delegates size,
	/// name and color to ApplyFontStyle with the cell's style as the fallback, and finally applies
	/// weight and italic. Weight changes only when force is set or dbjg reports the weight label,
	/// and it is truncated to an int.
	/// </summary>
	public static void ApplyTextStyle(ExcelCell cell, ExcelFont font, FontFamilyInfo element, bool force)
	{
		Tuple<string, CssValue> tuple;
		if (element.dbiw(StringTable.GetLabel(-535367481), out tuple))
		{
			if (tuple.Item1 == StringTable.GetLabel(-535373775))
			{
				if ((font.crnw().cmkq().HasValue ? font.ScriptPosition : cell.Style.Font.ScriptPosition) != ScriptPosition.Subscript)
					font.ScriptPosition=ScriptPosition.Subscript;
			}
			else if (tuple.Item1 == StringTable.GetLabel(-535365864))
			{
				if ((font.crnw().cmkq().HasValue ? font.ScriptPosition : cell.Style.Font.ScriptPosition) != ScriptPosition.Superscript)
					font.ScriptPosition=ScriptPosition.Superscript;
			}
		}

		// Strikeout and underline come from the same decoration label, and the first label that
		// matches wins, so a value matching the strikeout label never sets an underline here.
		if (element.dbiw(StringTable.GetLabel(-535368124), out tuple))
		{
			if (tuple.Item1 == StringTable.GetLabel(-535366169))
			{
				if (font.crnw().cmki().HasValue ? !font.Strikeout : !cell.Style.Font.Strikeout)
					font.Strikeout=true;
			}
			else if (tuple.Item1 == StringTable.GetLabel(-535366148) && TryGetUnderlineStyle(element[StringTable.GetLabel(-535368081)], out var underline) && underline != (font.crnw().cmko().HasValue ? font.UnderlineStyle : cell.Style.Font.UnderlineStyle))
				font.UnderlineStyle=underline;
		}

		ApplyFontStyle(cell.Style, font, element, force);

		if (TryGetFontWeight(element, out var weight))
		{
			if (force || element.dbjg(StringTable.GetLabel(-535804015)))
			{
				if (weight != font.Weight)
					font.Weight=(int)weight;
			}
		}

		if (element[StringTable.GetLabel(-535804832)] == StringTable.GetLabel(-535400415) && (force || element.dbjg(StringTable.GetLabel(-535804832))) && !font.Italic)
			font.Italic=true;
	}

	/// <summary>
	/// Reads every style pair from dbiz() in one pass. Fill and vertical alignment are applied to
	/// the cell at once. Padding and per-side border style and color are gathered first, because
	/// the keys may come in any order and a side's color may come before or after its style.
	/// Horizontal alignment, text wrapping, indent and borders are applied after the loop, and
	/// indent must come after alignment because it depends on it.
	/// </summary>
	public static void ApplyCellStyle(ExcelCell cell, FontFamilyInfo element)
	{
		BorderDefinition borders=new BorderDefinition();
		CellStyle style=cell.Style;
		int paddingLeft=0;
		int paddingRight=0;
		foreach (var item in element.dbiz())
		{
			string key=item.Key;
			double length;
			SpreadsheetColor color;
			LineStyle width;
			LineStyle lineStyle;
			if (key == StringTable.GetLabel(-535370769))
			{
				if (TryGetColor(item.Value, out color))
					style.FillPattern.SetSolid(color);
			}
			else if (key == StringTable.GetLabel(-535367742))
			{
				if (TryGetLength(item.Value, element, LengthUnit.Pixel, out length, false))
					paddingLeft=(int)length;
			}
			else if (key == StringTable.GetLabel(-535367691))
			{
				if (TryGetLength(item.Value, element, LengthUnit.Pixel, out length, false))
					paddingRight=(int)length;
			}
			else if (key == StringTable.GetLabel(-535371162))
			{
				// A side's style is recorded only when its width, read separately from the
				// element, resolves to something other than None, so a zero-width border is
				// dropped even when its style is valid.
				if (TryGetBorderWidth(element[StringTable.GetLabel(-535370248)], element, out width) && width != LineStyle.None && TryGetBorderStyle(item.Value, out lineStyle))
					borders.SetTopStyle(lineStyle);
			}
			else if (key == StringTable.GetLabel(-535371080))
			{
				if (TryGetColor(item.Value, out color))
					borders.SetTopColor(color);
			}
			else if (key == StringTable.GetLabel(-535370355))
			{
				if (TryGetBorderWidth(element[StringTable.GetLabel(-535370257)], element, out width) && width != LineStyle.None && TryGetBorderStyle(item.Value, out lineStyle))
					borders.SetRightStyle(lineStyle);
			}
			else if (key == StringTable.GetLabel(-535371089))
			{
				if (TryGetColor(item.Value, out color))
					borders.SetRightColor(color);
			}
			else if (key == StringTable.GetLabel(-535370314))
			{
				if (TryGetBorderWidth(element[StringTable.GetLabel(-535370488)], element, out width) && width != LineStyle.None && TryGetBorderStyle(item.Value, out lineStyle))
					borders.SetBottomStyle(lineStyle);
			}
			else if (key == StringTable.GetLabel(-535371064))
			{
				if (TryGetColor(item.Value, out color))
					borders.SetBottomColor(color);
			}
			else if (key == StringTable.GetLabel(-535370288))
			{
				if (TryGetBorderWidth(element[StringTable.GetLabel(-535370446)], element, out width) && width != LineStyle.None && TryGetBorderStyle(item.Value, out lineStyle))
					borders.SetLeftStyle(lineStyle);
			}
			else if (key == StringTable.GetLabel(-535371022))
			{
				if (TryGetColor(item.Value, out color))
					borders.SetLeftColor(color);
			}
			else if (key == StringTable.GetLabel(-535367481))
			{
				if (TryGetCellVerticalAlignment(item.Value, out var verticalAlignment))
					style.VerticalAlignment=verticalAlignment;
			}
			else if (key == StringTable.GetLabel(-535607400))
			{
				// Column width only grows: a default-width column takes any resolved width, and
				// otherwise the new width must be larger than the current pixel width.
				if (TryGetLength(item.Value, element, LengthUnit.Pixel, out length, false) && (cell.Column.IsWidthDefault || length > cell.Column.GetWidth(LengthUnit.Pixel)))
					cell.Column.SetWidth(length, LengthUnit.Pixel);
			}
			else if (key == StringTable.GetLabel(-535607404))
			{
				// Row height is resolved in twips and, like column width, only grows unless the
				// row still has its default height.
				if (TryGetLength(item.Value, element, LengthUnit.Twip, out length, false))
				{
					if (cell.Row.IsHeightDefault || length > cell.Row.Height)
						cell.Row.Height=(int) length;
				}
			}
		}

		if (TryGetHorizontalAlignment(element.dbji(StringTable.GetLabel(-535366237), StringTable.GetLabel(-535368191)), out var alignment))
			style.HorizontalAlignment=alignment;

		// Presence of this attribute turns wrapping off first; the style value below can still
		// turn it back on, but only when dbjg reports the white-space label.
		if (element.dbis().dayq(StringTable.GetLabel(-535370629)))
			style.WrapText=false;

		if (!element.dbis().dayq(StringTable.GetLabel(-535370629)) || element.dbjg(StringTable.GetLabel(-535372540)))
		{
			string whiteSpace=element[StringTable.GetLabel(-535372540)];
			if (whiteSpace == StringTable.GetLabel(-535370629))
				style.WrapText=false;
			else if (whiteSpace == StringTable.GetLabel(-535371339))
			{
				// For this value, wrapping is switched on only when daxz() matches one of two
				// labels; for any other daxz() the earlier WrapText setting is kept.
				if (element.dbis().daxz() == StringTable.GetLabel(-535819732) || element.dbis().daxz() == StringTable.GetLabel(-535819712))
					style.WrapText=true;
			}
			else
				style.WrapText=true;
		}

		if (paddingLeft != 0 || paddingRight != 0)
			ApplyIndent(style, cell, paddingLeft, paddingRight);

		ApplyBorders(element, style, borders);
	}

	/// <summary>
	/// Applies width (a bare number counts as pixels), horizontal and vertical alignment and a
	/// solid fill to a column. Each value is read through dbji with an attribute label and a style
	/// label, and text that cannot be parsed leaves that property unchanged.
	/// </summary>
	public static void ApplyColumnStyle(ExcelColumn column, FontFamilyInfo element)
	{
		CellStyle style=column.Style;
		if (TryGetLength(element.dbji(StringTable.GetLabel(-535607400), StringTable.GetLabel(-535607400)), element, LengthUnit.Pixel, out double num, true))
			column.SetWidth(num, LengthUnit.Pixel);

		if (TryGetHorizontalAlignment(element.dbji(StringTable.GetLabel(-535366237), StringTable.GetLabel(-535368191)), out var horizontalAlignment))
			style.HorizontalAlignment=horizontalAlignment;

		if (TryGetCellVerticalAlignment(element.dbji(StringTable.GetLabel(-535366177), StringTable.GetLabel(-535367481)), out var verticalAlignment))
			style.VerticalAlignment=verticalAlignment;

		if (TryGetColor(element.dbji(StringTable.GetLabel(-535366219), StringTable.GetLabel(-535370769)), out var value))
			style.FillPattern.SetSolid(value);
	}

	/// <summary>
	/// Copies the attribute into the node's style text before reading height, then sets row height
	/// in twips, truncated. Unlike ApplyCellLayout, a bare number is not accepted here.
	/// </summary>
	public static void ApplyRowStyle(ExcelRow row, FontFamilyInfo element)
	{
		CopyAttributeToStyle(StringTable.GetLabel(-535366237), StringTable.GetLabel(-535368191), element);
		if (TryGetLength(element.dbji(StringTable.GetLabel(-535607404), StringTable.GetLabel(-535607404)), element, LengthUnit.Twip, out double num, false))
			row.Height=(int) num;
	}

	/// <summary>
	/// Applies fills from the element and its three nearest ancestors in order from farthest to
	/// nearest, so the nearest fill set is the one that remains. It then sets row height (a bare
	/// number allowed), column width (units required) and vertical alignment. When the node three
	/// dbit() steps up has a positive value for the checked attribute, all four sides get thin
	/// borders.
	/// </summary>
	public static void ApplyCellLayout(ExcelCell cell, FontFamilyInfo element)
	{
		CellStyle style=cell.Style;
		BorderDefinition borders;
		foreach (var item in GetAncestorChain(element, 3))
		{
			if (TryGetColor(item.dbji(StringTable.GetLabel(-535366219), StringTable.GetLabel(-535370769)), out var value))
				style.FillPattern.SetSolid(value);
		}

		if (TryGetLength(element.dbji(StringTable.GetLabel(-535607404), StringTable.GetLabel(-535607404)), element, LengthUnit.Twip, out double num, true))
			cell.Row.Height=(int) num;

		if (TryGetLength(element.dbji(StringTable.GetLabel(-535607400), StringTable.GetLabel(-535607400)), element, LengthUnit.Pixel, out num, false))
			cell.Column.SetWidth(num, LengthUnit.Pixel);

		if (TryGetCellVerticalAlignment(element.dbji(StringTable.GetLabel(-535366177), StringTable.GetLabel(-535367481)), out var alignment))
			style.VerticalAlignment=alignment;

		CopyAttributeToStyle(StringTable.GetLabel(-535366237), StringTable.GetLabel(-535368191), element);
		if (element.dbit().dbit().dbit().dbis().dayt(StringTable.GetLabel(-535369306), 0.0)>0.0)
		{
			borders=new BorderDefinition();
			borders.SetTopStyle(LineStyle.Thin);
			borders.SetRightStyle(LineStyle.Thin);
			borders.SetBottomStyle(LineStyle.Thin);
			borders.SetLeftStyle(LineStyle.Thin);
			// The BorderDefinition has styles but no colors, so ApplyBorders uses the element's
			// own side colors, and any side whose color does not parse is left without a border.
			ApplyBorders(element, style, borders);
		}
	}

	/// <summary>
	/// Starts from black and a style taken from a numeric attribute (0 gives Thin). It then takes
	/// the first side color and the first side width whose key dbjh does not report. A Thick result
	/// prefers the fill color, and with no side color found the general color label is used if it
	/// parses.
	/// </summary>
	public static void ReadBorderDefinition(FontFamilyInfo element, out SpreadsheetColor color, out LineStyle lineStyle)
	{
		bool colorFound=false;
		bool widthFound=false;
		color=SpreadsheetColor.FromName(ColorName.Black);
		lineStyle=GetLineStyleFromWidth(element.dbis().dayt(StringTable.GetLabel(-535573419), 0.0));
		foreach (var keyValuePair in element)
		{
			string key=keyValuePair.Key;
			if (key == StringTable.GetLabel(-535371080) || key == StringTable.GetLabel(-535371089)
				|| key == StringTable.GetLabel(-535371064) || key == StringTable.GetLabel(-535371022))
			{
				if (!colorFound && !element.dbjh(key) && TryGetColor(keyValuePair.Value, out var borderColor))
				{
					color=borderColor;
					colorFound=true;
				}
			}
			else if (key == StringTable.GetLabel(-535370248) || key == StringTable.GetLabel(-535370257)
				|| key == StringTable.GetLabel(-535370488) || key == StringTable.GetLabel(-535370446))
			{
				if (!widthFound && !element.dbjh(key) && TryGetBorderWidth(keyValuePair.Value, element, out lineStyle))
					widthFound=true;
			}
		}

		if (lineStyle == LineStyle.Thick && element.dbjf(StringTable.GetLabel(-535370769)) && TryGetColor(element[StringTable.GetLabel(-535370769)], out var fallbackColor))
			color=fallbackColor;
		else if (!colorFound && element.dbjf(StringTable.GetLabel(-535795088)) && TryGetColor(element[StringTable.GetLabel(-535795088)], out fallbackColor))
			color=fallbackColor;
	}

	/// <summary>
	/// Resolves width and height in pixels, with bare numbers accepted; either one becomes 0 when
	/// it cannot be resolved, so callers cannot tell missing from explicit zero.
	/// </summary>
	public static void ReadCellPadding(FontFamilyInfo element, out double width, out double height)
	{
		if (!TryGetLength(element.dbji(StringTable.GetLabel(-535607400), StringTable.GetLabel(-535607400)), element, LengthUnit.Pixel, out width, true))
			width=0;

		if (!TryGetLength(element.dbji(StringTable.GetLabel(-535607404), StringTable.GetLabel(-535607404)), element, LengthUnit.Pixel, out height, true))
			height=0;
	}

	/// <summary>
	/// Returns depth+1 nodes from the depth-th ancestor down to element, so element is always last;
	/// with depth 3 the order is the great-grandparent, grandparent, parent, then element.
	/// </summary>
	public static IEnumerable<FontFamilyInfo> GetAncestorChain(FontFamilyInfo element, int depth)
	{
		var array=new FontFamilyInfo[depth+1];
		for (int index=array.Length-1; index>=0; index--)
		{
			array[index]=element;
			element=element.dbit();
		}

		return array;
	}

	/// <summary>
	/// Takes content text from one label, or from a second label when the first is empty. It
	/// removes backslash escapes and one pair of surrounding double quotes, then replaces a
	/// recognised keyword. A null element or empty text gives the empty string.
	/// </summary>
	public static string ReadContentText(FontFamilyInfo element)
	{
		if (element == null)
			return string.Empty;

		string text;
		if (string.IsNullOrEmpty(text=element[StringTable.GetLabel(-535376864)]))
			text=element[StringTable.GetLabel(-535366089)];

		if (string.IsNullOrEmpty(text))
			return string.Empty;

		var stringBuilder=StringBuilderPool.clfk(text.Length);
		for (int i=0; i<text.Length; i++)
		{
			// A doubled backslash becomes one backslash; a single backslash is dropped and the
			// character after it is kept as it is, so `a\\b` becomes `a\b` and `a\"b` becomes
			// `a"b`.
			if (text[i] != '\\')
			{
				stringBuilder.Append(text[i]);
			}
			else if (i+1<text.Length && text[i+1] == '\\')
			{
				stringBuilder.Append('\\');
				i++;
			}
		}

		text=StringBuilderPool.clfm(stringBuilder);
		if (text.Length>=2 && text[0] == '"' && text[text.Length-1] == '"')
			text=text.Substring(1, text.Length-2);

		string special;
		if (TryGetSpecialContent(text, out special))
			return special;

		return text;
	}

	/// <summary>
	/// Compares the lowercased text with keyword labels. Two of them give the empty string; the
	/// others select an index for CultureFormatter.arus, and unmatched text passes -1. The caller
	/// uses the original text whenever arus returns false.
	/// </summary>
	private static bool TryGetSpecialContent(string text, out string result)
	{
		text=text.ToLowerInvariant();
		if (text == StringTable.GetLabel(-535504644) || text == StringTable.GetLabel(-535504662))
		{
			result=string.Empty;
			return true;
		}
		
		int index=-1;
		if (text == StringTable.GetLabel(-535389643))
			index=2;
		else if (text == StringTable.GetLabel(-535504865))
			index=4;
		else if (text == StringTable.GetLabel(-535601105))
			index=10;
		else if (text == StringTable.GetLabel(-535504882))
			index=11;
		else if (text == StringTable.GetLabel(-535504833))
			index=14;
		else if (text == StringTable.GetLabel(-535504815) || text == StringTable.GetLabel(-535504779))
			index=15;
		else if (text == StringTable.GetLabel(-535504829))
			index=18;
		else if (text == StringTable.GetLabel(-535504795))
			index=19;
		else if (text == StringTable.GetLabel(-535504864))
			index=20;
		else if (text == StringTable.GetLabel(-535503979))
			index=22;
		else if (text == StringTable.GetLabel(-535600099))
			index=44;

		return CultureFormatter.arus(index, out result);
	}

	/// <summary>
	/// Applies font settings to drawing text. The size is converted from twips to points and
	/// truncated, and the color becomes a solid fill that is set only when the current fill is not
	/// already that solid color. Legacy attributes are applied after and override style values. A
	/// weight above 400 turns on bold, and underline and strikeout are chosen by checking for
	/// substrings in the decoration text.
	/// </summary>
	public static void ApplyTextFormat(TextFormat format, FontFamilyInfo element)
	{
		if (TryGetFontSize(element, out var result) && !element.dbjh(StringTable.GetLabel(-535793782)))
		{
			double num=LengthUnitConverter.Convert(result, LengthUnit.Twip, LengthUnit.Point);
			if (format.Size != (Length) num)
				format.Size=(Length)(int) num;
		}

		if (TryGetFontName(element[StringTable.GetLabel(-535804802)], out var value))
		{
			// A name is written when dbjh does not report the name label, or when it differs from
			// the current font ignoring case, so a name that matches in everything but case is
			// kept.
			if (!element.dbjh(StringTable.GetLabel(-535804802)) || !string.Equals(value, format.Font, StringComparison.OrdinalIgnoreCase))
				format.Font=value;
		}

		if (TryGetColor(element[StringTable.GetLabel(-535795088)], out var color) && !element.dbjh(StringTable.GetLabel(-535795088)))
		{
			var drawingColor=DrawingColor.FromRgb(color.R, color.G, color.B);
			var solidFillFormat=format.Fill as SolidFillFormat;
			if (solidFillFormat == null || solidFillFormat.Color != drawingColor)
				format.Fill.SetSolid(drawingColor);
		}

		if (element.dbis().daxz() == StringTable.GetLabel(-535712966))
		{
			if (element.dbis().dayq(StringTable.GetLabel(-535573419)) && int.TryParse(element.dbis().dayr(StringTable.GetLabel(-535573419)), out var result2))
			{
				// Integers 1 to 7 are keyword sizes looked up in the HtmlFontSizes table; any
				// other integer, including 0 or negative values, is read directly as twips before
				// conversion to points.
				double num2=LengthUnitConverter.Convert((result2 > 0 && result2 <= 7) ? GetHtmlFontSize(element.dbis().dayr(StringTable.GetLabel(-535573419))) : result2, LengthUnit.Twip, LengthUnit.Point);
				if (format.Size != (Length) num2)
					format.Size=(Length)(int) num2;
			}

			if (TryGetFontName(element.dbis().dayt(StringTable.GetLabel(-535399216), string.Empty), out value))
			{
				if (!string.Equals(value, format.Font, StringComparison.OrdinalIgnoreCase))
					format.Font=value;
			}

			if (TryGetColor(element.dbis().dayt(StringTable.GetLabel(-535795088), string.Empty), out var color2))
			{
				var drawingColor2=DrawingColor.FromRgb(color2.R, color2.G, color2.B);
				var solidFillFormat2=format.Fill as SolidFillFormat;
				if (solidFillFormat2 == null || solidFillFormat2.Color != drawingColor2)
					format.Fill.SetSolid(drawingColor2);
			}
		}

		if (TryGetFontWeight(element, out result) && result>400)
			format.Bold=true;

		if (element[StringTable.GetLabel(-535804832)] == StringTable.GetLabel(-535400415) && !format.Italic)
			format.Italic=true;

		var decoration=element[StringTable.GetLabel(-535368124)];
		if (decoration.Contains(StringTable.GetLabel(-535366148)))
		{
			format.UnderlineStyle=DrawingUnderlineStyle.Single;
			// The underline uses the same fill object as the text, so it takes the color set
			// above.
			format.UnderlineFill=format.Fill;
		}

		if (decoration.Contains(StringTable.GetLabel(-535366169)))
			format.Strikethrough=StrikethroughType.Single;
	}

	/// <summary>
	/// Only an alignment that dbjg reports for the element's own label is applied, and only left,
	/// center and right are recognised.
	/// </summary>
	public static void ApplyParagraphFormat(TextParagraphFormat format, FontFamilyInfo element)
	{
		if (element.dbjg(StringTable.GetLabel(-535368191)) && TryGetDrawingAlignment(element[StringTable.GetLabel(-535368191)], out var alignment))
			format.Alignment=alignment;
	}

	/// <summary>
	/// Matching ignores case because the text is lowercased; null text matches nothing and returns
	/// false with Center.
	/// </summary>
	private static bool TryGetDrawingAlignment(string text, out GemBox.Spreadsheet.Drawing.HorizontalAlignment alignment)
	{
		bool result;
		string lower=text?.ToLowerInvariant();
		if (lower == StringTable.GetLabel(-535371715))
		{
			alignment=GemBox.Spreadsheet.Drawing.HorizontalAlignment.Left;
			result=true;
		}
		else if (lower == StringTable.GetLabel(-535371681))
		{
			alignment=GemBox.Spreadsheet.Drawing.HorizontalAlignment.Center;
			result=true;
		}
		else if (lower == StringTable.GetLabel(-535372254))
		{
			alignment=GemBox.Spreadsheet.Drawing.HorizontalAlignment.Right;
			result=true;
		}
		else
		{
			alignment=GemBox.Spreadsheet.Drawing.HorizontalAlignment.Center;
			result=false;
		}

		return result;
	}

	/// <summary>
	/// Gathers each side's style and color while ApplyCellStyle reads style pairs in any order, so
	/// ApplyBorders can combine them once all keys have been seen. Fields not set keep their
	/// default values: style None and a color that ApplyBorders checks with IsEmpty.
	/// </summary>
	private sealed class BorderDefinition
	{
		private LineStyle bottomStyle;
		private LineStyle leftStyle;
		private LineStyle rightStyle;
		private LineStyle topStyle;
		private SpreadsheetColor bottomColor;
		private SpreadsheetColor leftColor;
		private SpreadsheetColor rightColor;
		private SpreadsheetColor topColor;

		public LineStyle GetBottomStyle() => bottomStyle;

		public void SetBottomStyle(LineStyle value) => bottomStyle=value;

		public LineStyle GetLeftStyle() => leftStyle;

		public void SetLeftStyle(LineStyle value) => leftStyle=value;

		public LineStyle GetRightStyle() => rightStyle;

		public void SetRightStyle(LineStyle value) => rightStyle=value;

		public LineStyle GetTopStyle() => topStyle;

		public void SetTopStyle(LineStyle value) => topStyle=value;

		public SpreadsheetColor GetBottomColor() => bottomColor;

		public void SetBottomColor(SpreadsheetColor value) => bottomColor=value;

		public SpreadsheetColor GetLeftColor() => leftColor;

		public void SetLeftColor(SpreadsheetColor value) => leftColor=value;

		public SpreadsheetColor GetRightColor() => rightColor;

		public void SetRightColor(SpreadsheetColor value) => rightColor=value;

		public SpreadsheetColor GetTopColor() => topColor;

		public void SetTopColor(SpreadsheetColor value) => topColor=value;
	}
}
