/*
 * Converts between drawing XML values and the spreadsheet's drawing model, both when reading parts
 * and when writing them through an XWriter. Most methods come in pairs that handle one kind of
 * value in each direction: anchors, sizes, positions, coordinates, angles, percentages, hex
 * colors, line-end sizes and point increments. Lengths are points in the model and EMUs in XML.
 * Angles go through DrawingHelper, which works in 60000ths of a degree. The remaining methods map
 * form control attributes (object type and text alignment) for ControlPropertiesReader.
 */
using System;
using System.Globalization;
using System.Xml;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.Drawing;
using HorizontalAlignment = GemBox.Spreadsheet.Drawing.HorizontalAlignment;
using static System.Math;

namespace GemBox.Spreadsheet.OpenXml.Drawing;

internal static class DrawingConvert
{
	/// <summary>
	/// An absent or empty value is read as twoCell, which is MoveAndSize. Unrecognized values
	/// throw.
	/// </summary>
	public static PositioningMode ToPositioningMode(string value)
	{
		if (String.IsNullOrEmpty(value))
			return PositioningMode.MoveAndSize;

		return value switch
		{
			"twoCell" => PositioningMode.MoveAndSize,
			"oneCell" => PositioningMode.Move,
			"absolute" => PositioningMode.FreeFloating,
			_ => throw OpenXmlConvert.NotSupported(value),
		};
	}

	public static string FromPositioningMode(PositioningMode value)
	{
		return value switch
		{
			PositioningMode.MoveAndSize => "twoCell",
			PositioningMode.Move => "oneCell",
			PositioningMode.FreeFloating => "absolute",
			_ => throw OpenXmlConvert.NotSupported(value),
		};
	}

	/// <summary>
	/// Missing child elements leave column, row and both offsets at zero.
	/// </summary>
	public static AnchorCell ToAnchorCell(XElement fromTo, ExcelWorksheet worksheet)
	{
		int column = 0, row = 0;
		long columnOffset = 0, rowOffset = 0;

		foreach (var item in fromTo.Elements)
		{
			switch (item.Name)
			{
				case "col":
					column = item.ContentAsInt();
					break;

				case "colOff":
					columnOffset = item.ContentAsLong();
					break;

				case "row":
					row = item.ContentAsInt();
					break;

				case "rowOff":
					rowOffset = item.ContentAsLong();
					break;
			}
		}

		// Indexes are capped at 16383 and 1048575, the last zero-based column and row of a
		// worksheet, so oversized values anchor to the sheet's edge.
		return new(worksheet.Columns[Math.Min(16383, column)], worksheet.Rows[Math.Min(1048575, row)], columnOffset, rowOffset);
	}

	public static void FromAnchorCell(AnchorCell cell, bool isTo, XWriter writer)
	{
		// Children are written in col, colOff, row, rowOff order, the sequence the anchor marker
		// schema requires.
		writer.WriteStartElement("xdr:" + (isTo ? "to" : "from"));

		writer.WriteElement("xdr:col", cell.Column.Index);

		writer.WriteElement("xdr:colOff", cell.ColumnOffset);

		writer.WriteElement("xdr:row", cell.Row.Index);

		writer.WriteElement("xdr:rowOff", cell.RowOffset);

		writer.WriteEndElement();
	}

	public static void ToSize(XElement ext, out double width, out double height)
	{
		// cx and cy are in EMUs, at 12700 per point, so cx="914400" gives a width of 72 points.
		width = LengthUnitConverter.Convert(ext.AttributeAsLong("cx"), LengthUnit.Emu, LengthUnit.Point);
		height = LengthUnitConverter.Convert(ext.AttributeAsLong("cy"), LengthUnit.Emu, LengthUnit.Point);
	}

	public static void FromSize(double width, double height, string elementName, XWriter writer)
	{
		writer.WriteStartElement(elementName);

		// Negative sizes are written as zero; positions in FromPosition are not clamped.
		writer.WriteAttribute("cx", LengthUnitConverter.ConvertToEmu(Max(width, 0), LengthUnit.Point));

		writer.WriteAttribute("cy", LengthUnitConverter.ConvertToEmu(Max(height, 0), LengthUnit.Point));

		writer.WriteEndElement();
	}

	public static void ToPosition(XElement pos, out double left, out double top)
	{
		left = LengthUnitConverter.Convert(pos.AttributeAsLong("x"), LengthUnit.Emu, LengthUnit.Point);
		top = LengthUnitConverter.Convert(pos.AttributeAsLong("y"), LengthUnit.Emu, LengthUnit.Point);
	}

	public static void FromPosition(double left, double top, string elementName, XWriter writer)
	{
		writer.WriteStartElement(elementName);

		writer.WriteAttribute("x", LengthUnitConverter.ConvertToEmu(left, LengthUnit.Point));

		writer.WriteAttribute("y", LengthUnitConverter.ConvertToEmu(top, LengthUnit.Point));

		writer.WriteEndElement();
	}

	public static string ToDrawingUri(ExcelDrawing drawing)
	{
		// Only charts have a graphic-data namespace here; any other drawing type throws.
		if (drawing is ExcelChart)
			return GemBox.OpenXml.OpenXmlTransitionalPartTypes.Chart.RootNamespace;
		else
			throw OpenXmlConvert.NotSupported(drawing);
	}

	public static void FromRectangle(string rootPrefix, double left, double top, double width, double height, double rotation,
		bool flipHorizontal, bool flipVertical, XWriter writer)
	{
		writer.WriteStartElement($"{rootPrefix}:xfrm");

		// rot, flipH and flipV are written only when they differ from their defaults. The off
		// element must precede ext inside xfrm.
		if (rotation != 0)
			writer.WriteAttribute("rot", DrawingHelper.AngleFromDegrees(rotation));

		if (flipHorizontal)
			writer.WriteAttribute("flipH", flipHorizontal);

		if (flipVertical)
			writer.WriteAttribute("flipV", flipVertical);

		DrawingConvert.FromPosition(left, top, "a:off", writer);

		DrawingConvert.FromSize(width, height, "a:ext", writer);

		writer.WriteEndElement(); // xfrm
	}

	public static Length FromCoordinate(string value)
	{
		return (Length)XmlConvert.ToInt64(value);
	}

	public static string ToCoordinate(Length value)
	{
		return XmlConvert.ToString((long)value);
	}

	public static double FromAngle(string value)
	{
		// Returns a fraction of a full turn. For example, "5400000" is 90 degrees, which divided
		// by 360 gives 0.25. ToAngle reverses this: 0.25 becomes 90 degrees and then "5400000".
		return DrawingHelper.AngleToDegrees(XmlConvert.ToInt32(value)) / 360;
	}

	public static string ToAngle(double value)
	{
		return XmlConvert.ToString(DrawingHelper.AngleFromDegrees(value * 360)!.Value);
	}

	/// <summary>
	/// "50000" reads as 0.5, and "50%" also reads as 0.5, so both forms give a fraction of one.
	/// </summary>
	public static double FromPercentage(string value)
	{
		// The units for this value are in 1000ths of a percent.
		if (!value.EndsWith("%", StringComparison.Ordinal))
			return XmlConvert.ToInt32(value) / 100000.0;
		// But can also be specified in percent if it is suffixed by the percent symbol.
		else
			return XmlConvert.ToDouble(value.Substring(0, value.Length - 1)) / 100;
	}

	public static double FromPercentage(string? value, double @default)
	{
		return value is null ? @default : FromPercentage(value);
	}

	public static string ToPercentage(double value)
	{
		// The value is rounded to the nearest thousandth of a percent, so 0.5 is written as
		// "50000".
		return XmlConvert.ToString(Convert.ToInt32(value * 100000.0));
	}


	public static int? FromHex(string? value)
	{
		// Null stays null, and "FF0000" parses to 16711680.
		return value is null ? null : Int32.Parse(value, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo);
	}

	public static string? ToHex(int? value)
	{
		// The output is upper case with at least six hex digits, so 255 becomes "0000FF". Null
		// stays null.
		return value?.ToString("X6", NumberFormatInfo.InvariantInfo);
	}

	/// <summary>
	/// Anything other than "sm" or "med", including unknown text, maps to 2, which ToLineEndSize
	/// writes back as "lg".
	/// </summary>
	public static int FromLineEndSize(string value)
	{
		return value switch
		{
			"sm" => 0,
			"med" => 1,
			_ => 2,
		};
	}

	public static string ToLineEndSize(int value)
	{
		return value switch
		{
			0 => "sm",
			1 => "med",
			_ => "lg",
		};
	}

	/// <summary>
	/// The int is in hundredths of a point, so 1200 is 12 points, or 152400 EMUs.
	/// </summary>
	public static long FromPointIncrementOf100(int value)
	{
		return (long)(GemBox.DrawingML.DimensionUnitConverter.ToEmu(value / 100.0, GemBox.DrawingML.DimensionUnit.Point));
	}

	public static int ToPointIncrementOf100(long value)
	{
		// Adding 0.5 before the cast rounds non-negative results to the nearest hundredth of a
		// point, so 152400 EMUs gives 1200.
		return (int)((GemBox.DrawingML.DimensionUnitConverter.FromEmu(value, GemBox.DrawingML.DimensionUnit.Point) * 100.0) + 0.5);
	}

	/// <summary>
	/// Matching is case-insensitive. Null or unrecognized text returns null rather than throwing.
	/// </summary>
	public static HorizontalAlignment? ToHorizontalAlignment(string textHAlign)
	{
		// LibreOffice
		switch (textHAlign?.ToLower())
		{
			case "left":
				return HorizontalAlignment.Left;

			case "right":
				return HorizontalAlignment.Right;

			case "center":
				return HorizontalAlignment.Center;

			case "distributed":
				return HorizontalAlignment.Distributed;

			case "justify":
				return HorizontalAlignment.Justify;
		}

		return null;
	}

	/// <summary>
	/// Unlike the horizontal form, null or unrecognized text throws here. "center" maps to Middle.
	/// </summary>
	public static VerticalAlignment ToVerticalAlignment(string textHAlign)
	{
		// LibreOffice
		switch (textHAlign?.ToLower())
		{
			case "top":
				return VerticalAlignment.Top;

			case "bottom":
				return VerticalAlignment.Bottom;

			case "center":
				return VerticalAlignment.Middle;

			case "distributed":
				return VerticalAlignment.Distributed;

			case "justify":
				return VerticalAlignment.Justify;
		}

		throw new NotSupportedException();
	}

	/// <summary>
	/// Converts to needed form control subclass based on objectType attrib.
	/// <para>Returns null if object type is not supported/known.</para>
	/// </summary>
	public static ExcelFormControl? ToExcelFormControl(string objectType)
	{
		// "pict" still yields a control, so its properties are read; only an unrecognized or null
		// type gives null.
		return objectType?.ToLower() switch
		{
			"button" => new Button(),
			"drop" => new ComboBox(),
			"checkbox" => new CheckBox(),
			"spin" => new SpinButton(),
			"list" => new ListBox(),
			"radio" => new OptionButton(),
			"gbox" => new GroupBox(),
			"label" => new Label(),
			"scroll" => new ScrollBar(),
			"pict" => new UnsupportedFormControl(),
			_ => null,
		};
	}
}
