/*
 * Serializes drawing formatting objects (fills, lines, colors, text runs, paragraphs, text boxes,
 * geometry adjustments and color schemes) as DrawingML XML through an XmlWriter2. The public entry
 * points open an element, emit optional attributes only for values that are set, and then hand
 * nested pieces to private helpers: WriteFill dispatches to the solid, gradient, picture and
 * pattern writers, and every color path ends in WriteColor and WriteColorTransforms. Each helper
 * closes exactly the elements it opens, so callers can nest them freely. Child elements are
 * emitted in a fixed sequence, and PropertyBag extension data is written at set points in that
 * sequence using the name arrays held in the static fields.
 */
using System.Collections.Generic;
using System.Globalization;
using GemBox.DrawingML;
using GemBox.Spreadsheet.Drawing;

// Provides specialized DrawingML XmlWriter methods for working with shape and text formatting.

/// <exclude/>
internal static partial class DrawingMlWriter
{
	/// <summary>
	/// Names passed to the shape-format PropertyBag so its stored extension elements are written
	/// after the fill and outline. The second and third keys are the same two keys that make up
	/// CtTextCharacterPropertiesEffectOrder.
	/// </summary>
	private static readonly string[] CtShapePropertiesLocalNameOrder = {
		StringTable.GetLabel(-535385298),
		StringTable.GetLabel(-535076065),
		StringTable.GetLabel(-535076081),
		StringTable.GetLabel(-535079877),
		StringTable.GetLabel(-535076033),
		StringTable.GetLabel(-535076051),
		StringTable.GetLabel(-535079551)
	};

	/// <summary>
	/// Names for the extension elements that a text run's PropertyBag writes after its outline and
	/// fill and before the highlight color.
	/// </summary>
	private static readonly string[] CtTextCharacterPropertiesEffectOrder = {
		StringTable.GetLabel(-535076065),
		StringTable.GetLabel(-535076081)
	};

	/// <summary>
	/// Names for the extension elements that a text run's PropertyBag writes after the four font
	/// elements and before the right-to-left flag.
	/// </summary>
	private static readonly string[] CtTextCharacterPropertiesTrailingOrder = {
		StringTable.GetLabel(-535079807),
		StringTable.GetLabel(-535076008)
	};

	/// <summary>
	/// Writes one empty child element per transform, in list order, inside whatever color element
	/// the caller has open. A null list writes nothing, and any kind missing from the switch is
	/// skipped silently.
	/// </summary>
	private static void WriteColorTransforms(XmlWriter2 writer, IList<ColorTransform> colorTransforms)
	{
		if (colorTransforms != null)
		{
			foreach (var colorTransform in colorTransforms)
			{
				// Amounts are formatted as percentages except for Hue and HueOff, which use
				// FormatAngle. Comp, Inv, Gray, Gamma and InvGamma carry no val attribute at all.
				switch (colorTransform.GetKind())
				{
					case ColorTransformKind.Tint:
						writer.WriteEmpty(StringTable.GetLabel(-535076019), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.Shade:
						writer.WriteEmpty(StringTable.GetLabel(-535075974), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.Comp:
						writer.WriteEmpty(StringTable.GetLabel(-535075992));
						break;
					case ColorTransformKind.Inv:
						writer.WriteEmpty(StringTable.GetLabel(-535075995));
						break;
					case ColorTransformKind.Gray:
						writer.WriteEmpty(StringTable.GetLabel(-535076207));
						break;
					case ColorTransformKind.Alpha:
						writer.WriteEmpty(StringTable.GetLabel(-535078771), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.AlphaOff:
						writer.WriteEmpty(StringTable.GetLabel(-535076210), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.AlphaMod:
						writer.WriteEmpty(StringTable.GetLabel(-535076161), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.Hue:
						writer.WriteEmpty(StringTable.GetLabel(-535076192), "val", DrawingXmlConverter.FormatAngle(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.HueOff:
						writer.WriteEmpty(StringTable.GetLabel(-535076132), "val", DrawingXmlConverter.FormatAngle(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.HueMod:
						writer.WriteEmpty(StringTable.GetLabel(-535076149), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.Sat:
						writer.WriteEmpty(StringTable.GetLabel(-535076102), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.SatOff:
						writer.WriteEmpty(StringTable.GetLabel(-535076106), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.SatMod:
						writer.WriteEmpty(StringTable.GetLabel(-535076123), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.Lum:
						writer.WriteEmpty(StringTable.GetLabel(-535076332), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.LumOff:
						writer.WriteEmpty(StringTable.GetLabel(-535076352), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.LumMod:
						writer.WriteEmpty(StringTable.GetLabel(-535076289), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.Red:
						writer.WriteEmpty(StringTable.GetLabel(-535076306), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.RedOff:
						writer.WriteEmpty(StringTable.GetLabel(-535076262), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.RedMod:
						writer.WriteEmpty(StringTable.GetLabel(-535076279), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.Green:
						writer.WriteEmpty(StringTable.GetLabel(-535076232), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.GreenOff:
						writer.WriteEmpty(StringTable.GetLabel(-535076234), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.GreenMod:
						writer.WriteEmpty(StringTable.GetLabel(-535076249), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.Blue:
						writer.WriteEmpty(StringTable.GetLabel(-535075448), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.BlueOff:
						writer.WriteEmpty(StringTable.GetLabel(-535075451), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.BlueMod:
						writer.WriteEmpty(StringTable.GetLabel(-535075403), "val", DrawingXmlConverter.FormatPercentage(colorTransform.GetAmount()));
						break;
					case ColorTransformKind.Gamma:
						writer.WriteEmpty(StringTable.GetLabel(-535075419));
						break;
					case ColorTransformKind.InvGamma:
						writer.WriteEmpty(StringTable.GetLabel(-535075373));
						break;
				}
			}
		}
	}

	/// <summary>
	/// Writes a color whose three channels are formatted as percentages, followed by its transforms
	/// as children.
	/// </summary>
	private static void WritePercentageColor(XmlWriter2 writer, RgbColor color)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535075388));
		writer.WriteAttribute("r", DrawingXmlConverter.FormatPercentage(color.GetRed()));
		writer.WriteAttribute(StringTable.GetLabel(-535599630), DrawingXmlConverter.FormatPercentage(color.GetGreen()));
		writer.WriteAttribute("b", DrawingXmlConverter.FormatPercentage(color.GetBlue()));
		WriteColorTransforms(writer, color.GetColorTransforms());
		writer.WriteEndElement();
	}

	private static void WriteHexadecimalColor(XmlWriter2 writer, HexRgbColor color)
	{
		writer.WriteStartElement("srgbClr");
		// Only the last six hex digits are kept. For example, an eight-digit value "FF112233"
		// becomes "112233", while shorter values are written unchanged.
		var value = DrawingXmlConverter.FormatNullableHex(color.GetHexWidth());
		if (value.Length > 6)
		{
			value = value.Substring(value.Length - 6);
		}

		writer.WriteAttribute("val", value);
		WriteColorTransforms(writer, color.GetColorTransforms());
		writer.WriteEndElement();
	}

	private static void WriteHslColor(XmlWriter2 writer, HslColor color)
	{
		writer.WriteStartElement("hslClr");
		writer.WriteAttribute("hue", DrawingXmlConverter.FormatAngle(color.GetHue()));
		writer.WriteAttribute("sat", DrawingXmlConverter.FormatPercentage(color.GetSaturation()));
		writer.WriteAttribute("lum", DrawingXmlConverter.FormatPercentage(color.GetLuminance()));
		WriteColorTransforms(writer, color.GetColorTransforms());
		writer.WriteEndElement();
	}

	/// <summary>
	/// The val name comes from LookupCache for the stored value, and lastClr is formatted the same
	/// way as a hex color but is not trimmed.
	/// </summary>
	private static void WriteSystemColor(XmlWriter2 writer, SystemColor color)
	{
		writer.WriteStartElement("sysClr");
		writer.WriteAttribute("val", LookupCache.GetName<BindingKey>(color.GetValue()));
		writer.WriteAttribute("lastClr", DrawingXmlConverter.FormatNullableHex(color.GetLastColor()));
		WriteColorTransforms(writer, color.GetColorTransforms());
		writer.WriteEndElement();
	}

	private static void WriteSchemeColor(XmlWriter2 writer, SchemeColor color)
	{
		writer.WriteStartElement("schemeClr");
		writer.WriteAttribute("val", LookupCache.GetName<BindingKey>(color.GetValue()));
		WriteColorTransforms(writer, color.GetColorTransforms());
		writer.WriteEndElement();
	}

	private static void WritePresetColor(XmlWriter2 writer, PresetFilteredList color)
	{
		writer.WriteStartElement("prstClr");
		writer.WriteAttribute("val", LookupCache.GetName<BindingKey>(color.Source()));
		WriteColorTransforms(writer, color.GetColorTransforms());
		writer.WriteEndElement();
	}

	/// <summary>
	/// Picks the writer from the color model and casts to the matching type. A null color makes the
	/// switch value null, which matches no case, so nothing is written.
	/// </summary>
	private static void WriteColor(XmlWriter2 writer, ColorChoice color)
	{
		switch (color?.GetColorModel())
		{
			case ColorCategory.RgbPercent:
				WritePercentageColor(writer, (RgbColor) color);
				break;
			case ColorCategory.RgbHex:
				WriteHexadecimalColor(writer, (HexRgbColor) color);
				break;
			case ColorCategory.Hsl:
				WriteHslColor(writer, (HslColor) color);
				break;
			case ColorCategory.System:
				WriteSystemColor(writer, (SystemColor) color);
				break;
			case ColorCategory.Scheme:
				WriteSchemeColor(writer, (SchemeColor) color);
				break;
			case ColorCategory.Preset:
				WritePresetColor(writer, (PresetFilteredList) color);
				break;
		}
	}

	/// <summary>
	/// A null Color leaves the solidFill element empty, because WriteColor writes nothing for null.
	/// </summary>
	private static void WriteSolidFillFormat(XmlWriter2 writer, SolidFillFormatData data)
	{
		writer.WriteStartElement("solidFill");
		WriteColor(writer, data.Color);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Child order here is stop list, then lin or path, then tileRect. Each of these is optional.
	/// </summary>
	private static void WriteGradientFillFormat(XmlWriter2 writer, GradientFillFormatData data)
	{
		writer.WriteStartElement("gradFill");
		if (data.Flip != null)
		{
			writer.WriteAttribute("flip", LookupCache.GetName(data.Flip.Value));
		}
		if (data.RotateWithShape != null)
		{
			writer.WriteAttribute("rotWithShape", data.RotateWithShape);
		}

		// The stop list is written only when there are at least two stops. A list with zero or one
		// stop produces no gsLst at all.
		if (data.Stops != null && data.Stops.Count >= 2)
		{
			writer.WriteStartElement("gsLst");
			foreach (var gradientStop in data.Stops)
			{
				writer.WriteStartElement("gs");
				writer.WriteAttribute("pos", DrawingXmlConverter.FormatPercentage(gradientStop.GetPosition()));
				WriteColor(writer, gradientStop.GetColor());
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		if (data.GradientType != null)
		{
			// Linear gradients write lin with optional angle and scaled flag. Any other gradient
			// type writes path, with the type's name as the path attribute and an optional
			// fillToRect.
			if (data.GradientType.Value == GradientType.Linear)
			{
				writer.WriteStartElement("lin");
				if (data.Angle != null)
				{
					writer.WriteAttribute("ang", DrawingXmlConverter.FormatAngle(data.Angle.Value));
				}
				if (data.Scaled != null)
				{
					writer.WriteAttribute("scaled", data.Scaled.Value);
				}

				writer.WriteEndElement();
			}
			else
			{
				writer.WriteStartElement("path");
				if (data.GradientType != null)
				{
					writer.WriteAttribute("path", LookupCache.GetName(data.GradientType.Value));
				}

				WriteRelativeRectangle(writer, "fillToRect", data.FillRectangle);
				writer.WriteEndElement();
			}
		}

		WriteRelativeRectangle(writer, "tileRect", data.TileRectangle);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Precedence is: stored raw XML, written verbatim with nothing added; then noFill when there
	/// is no PictureContent; otherwise a full blipFill built from the data.
	/// </summary>
	private static void WritePictureFillFormat(XmlWriter2 writer, PictureFillFormatData data, ChartOptionsProvider context)
	{
		if (!string.IsNullOrEmpty(data.Xml))
		{
			writer.WriteRaw(data.Xml);
			return;
		}

		if (!(data.PictureContent is PictureContent picture))
		{
			writer.WriteEmpty("noFill");
			return;
		}

		writer.WriteStartElement("blipFill");
		if (data.Dpi != null)
		{
			writer.WriteAttribute("dpi", data.Dpi.Value);
		}
		if (data.RotateWithShape != null)
		{
			writer.WriteAttribute("rotWithShape", data.RotateWithShape.Value);
		}

		WritePictureContent(writer, picture, context);
		WriteRelativeRectangle(writer, "srcRect", data.SourceRectangle);
		// Tiling applies only when TileAsTexture is explicitly true. Null or false falls through
		// to stretch.
		if (data.TileAsTexture == true)
		{
			writer.WriteStartElement("tile");
			if (data.TilingOffsetX != null)
			{
				// Tile offsets are held in points and converted to base units before writing.
				writer.WriteAttribute("tx", GemBox.Spreadsheet.LengthUnitConverter.ToBaseUnitsExact(data.TilingOffsetX.Value, GemBox.Spreadsheet.LengthUnit.Point));
			}
			if (data.TilingOffsetY != null)
			{
				writer.WriteAttribute("ty", GemBox.Spreadsheet.LengthUnitConverter.ToBaseUnitsExact(data.TilingOffsetY.Value, GemBox.Spreadsheet.LengthUnit.Point));
			}
			if (data.TilingScaleX != null)
			{
				// Scale factors are multiplied by 100000 and truncated toward zero. For example,
				// 1.5 becomes 150000 and 0.333333 becomes 33333.
				writer.WriteAttribute("sx", (int) (data.TilingScaleX.Value * 100000));
			}
			if (data.TilingScaleY != null)
			{
				writer.WriteAttribute("sy", (int) (data.TilingScaleY.Value * 100000));
			}
			if (data.TilingMirrorType != null)
			{
				writer.WriteAttribute("flip", LookupCache.GetName(data.TilingMirrorType.Value));
			}
			if (data.TilingAlignment != null)
			{
				writer.WriteAttribute("algn", LookupCache.GetName(data.TilingAlignment.Value));
			}

			writer.WriteEndElement();
		}
		else
		{
			writer.WriteStartElement("stretch");
			// fillRect is written only if at least one side is set. Unset sides become 0, and
			// WriteRelativeRectangle then omits zero sides, so setting only StretchLeft = 0.1
			// yields fillRect with just an l attribute.
			if (data.StretchLeft != null || data.StretchTop != null || data.StretchRight != null || data.StretchBottom != null)
			{
				WriteRelativeRectangle(writer, "fillRect", new RectangleD(data.StretchLeft ?? 0d, data.StretchTop ?? 0d, data.StretchRight ?? 0d, data.StretchBottom ?? 0d));
			}

			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Some pattern kinds map to simpler fills. Null or Nil becomes noFill, Clear becomes a solid
	/// fill of the background color, and Solid becomes a solid fill of the foreground color. Every
	/// other kind writes pattFill with a preset name and optional fgClr and bgClr.
	/// </summary>
	private static void WritePatternFillFormat(XmlWriter2 writer, PatternFillFormatData data)
	{
		switch (data.PatternType)
		{
			case null:
			case PatternKind.Nil:
				writer.WriteEmpty("noFill");
				break;
			case PatternKind.Clear:
				WriteSolidFillFormat(writer, new SolidFillFormatData {Color = data.BackgroundColor});
				break;
			case PatternKind.Solid:
				WriteSolidFillFormat(writer, new SolidFillFormatData {Color = data.ForegroundColor});
				break;
			default:
				writer.WriteStartElement("pattFill");
				writer.WriteAttribute("prst", PatternNames.GetName(data.PatternType.Value));
				if (data.ForegroundColor != null)
				{
					writer.WriteStartElement("fgClr");
					WriteColor(writer, data.ForegroundColor);
					writer.WriteEndElement();
				}

				if (data.BackgroundColor != null)
				{
					writer.WriteStartElement("bgClr");
					WriteColor(writer, data.BackgroundColor);
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
				break;
		}
	}

	/// <summary>
	/// The second value packs width and length into one number as value / 3 and value % 3. For
	/// example, 5 gives w from 1 and len from 2, each formatted through FormatTextOrientation.
	/// </summary>
	private static void WriteArrow(XmlWriter2 writer, string elementName, PairKey data)
	{
		writer.WriteStartElement(elementName);
		writer.WriteAttribute("type", LookupCache.GetName<ArrowKind>(data.GetFirst()));
		writer.WriteAttribute("w", DrawingXmlConverter.FormatTextOrientation((int) data.GetSecond() / 3));
		writer.WriteAttribute("len", DrawingXmlConverter.FormatTextOrientation((int) data.GetSecond() % 3));
		writer.WriteEndElement();
	}

	/// <summary>
	/// With a null elementName, no element is opened or closed, and the four font attributes land
	/// on the element the caller already has open.
	/// </summary>
	private static void WriteDrawingTextFont(XmlWriter2 writer, string elementName, FontInfo font)
	{
		if (elementName != null)
		{
			writer.WriteStartElement(elementName);
		}

		writer.WriteAttribute(StringTable.GetLabel(-535602157), font.GetTypeface());
		writer.WriteAttribute(StringTable.GetLabel(-535077816), font.GetPanose());
		writer.WriteAttribute(StringTable.GetLabel(-535077819), font.GetPitchFamily());
		writer.WriteAttribute(StringTable.GetLabel(-535077769), font.GetCharset());
		if (elementName != null)
		{
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// A null rectangle writes nothing. Any side equal to 0 is left out, so a rectangle of all
	/// zeros produces an empty element.
	/// </summary>
	private static void WriteRelativeRectangle(XmlWriter2 writer, string elementName, RectangleD? data)
	{
		if (data == null)
		{
			return;
		}

		var rectangle = data.Value;
		writer.WriteStartElement(elementName);
		if (rectangle.Left() != 0d)
		{
			writer.WriteAttribute("l", DrawingXmlConverter.FormatPercentage(rectangle.Left()));
		}
		if (rectangle.Top() != 0d)
		{
			writer.WriteAttribute("t", DrawingXmlConverter.FormatPercentage(rectangle.Top()));
		}
		if (rectangle.Right() != 0d)
		{
			writer.WriteAttribute("r", DrawingXmlConverter.FormatPercentage(rectangle.Right()));
		}
		if (rectangle.Bottom() != 0d)
		{
			writer.WriteAttribute("b", DrawingXmlConverter.FormatPercentage(rectangle.Bottom()));
		}

		writer.WriteEndElement();
	}

	/// <exclude />
	public static void WriteFill(XmlWriter2 writer, FillDescriptor data, ChartOptionsProvider context)
	{
		// Dispatches on the fill's data type and casts to the matching data class. A null
		// descriptor or None writes noFill, Group writes grpFill, and any other type writes
		// nothing.
		switch (data?.FillDataType)
		{
			case null:
			case FillType.None:
				writer.WriteEmpty("noFill");
				break;
			case FillType.Solid:
				WriteSolidFillFormat(writer, (SolidFillFormatData) data);
				break;
			case FillType.Gradient:
				WriteGradientFillFormat(writer, (GradientFillFormatData) data);
				break;
			case FillType.Picture:
				WritePictureFillFormat(writer, (PictureFillFormatData) data, context);
				break;
			case FillType.Pattern:
				WritePatternFillFormat(writer, (PatternFillFormatData) data);
				break;
			case FillType.Group:
				writer.WriteEmpty("grpFill");
				break;
		}
	}

	/// <exclude />
	public static void WriteLine(XmlWriter2 writer, string elementName, LineFormatData data, ChartOptionsProvider context)
	{
		writer.WriteStartElement(elementName);
		writer.WriteAttribute("w", data.Width);
		if (data.CapType != null)
		{
			writer.WriteAttribute("cap", LookupCache.GetName(data.CapType.Value));
		}
		if (data.CompoundType != null)
		{
			writer.WriteAttribute("cmpd", LookupCache.GetName(data.CompoundType.Value));
		}
		if (data.PenAlignment != null)
		{
			writer.WriteAttribute("algn", LookupCache.GetName(data.PenAlignment.Value));
		}

		if (data.Fill != null)
		{
			WriteFill(writer, data.Fill, context);
		}

		// A null DashType writes no dash element. Custom writes custDash with one ds per entry,
		// using each entry's width as the dash length and its height as the space. Every other
		// type is written as a preset name.
		switch (data.DashType)
		{
			case null:
				break;
			case DashType.Custom:
				writer.WriteStartElement("custDash");
				if (data.Dashes != null)
				{
					foreach (var dash in data.Dashes)
					{
						writer.WriteStartElement("ds");
						writer.WriteAttribute("d", DrawingXmlConverter.FormatPercentage(dash.Width()));
						writer.WriteAttribute("sp", DrawingXmlConverter.FormatPercentage(dash.Height()));
						writer.WriteEndElement();
					}
				}

				writer.WriteEndElement();
				break;
			default:
				writer.WriteEmpty("prstDash", "val", LookupCache.GetName(data.DashType.Value));
				break;
		}

		// Only the Round, Bevel and Miter join types produce an element, and the miter limit is
		// optional. Any other JoinType value writes no join element.
		switch (data.JoinType)
		{
			case LineJoinType2.Round:
				writer.WriteEmpty("round");
				break;
			case LineJoinType2.Bevel:
				writer.WriteEmpty("bevel");
				break;
			case LineJoinType2.Miter:
				writer.WriteStartElement("miter");
				if (data.MiterJoinLimit != null)
				{
					writer.WriteAttribute("lim", DrawingXmlConverter.FormatPercentage(data.MiterJoinLimit.Value));
				}

				writer.WriteEndElement();
				break;
		}

		if (data.BeginArrow != null)
		{
			WriteArrow(writer, "headEnd", data.BeginArrow.Value);
		}

		if (data.EndArrow != null)
		{
			WriteArrow(writer, "tailEnd", data.EndArrow.Value);
		}

		writer.WriteEndElement();
	}

	/// <exclude />
	public static void WriteShapeFormat(XmlWriter2 writer, ChartOptionsProvider context, ShapeFormatData data)
	{
		if (data == null)
		{
			return;
		}

		writer.WriteStartElement("spPr");

		if (data.Fill != null)
		{
			WriteFill(writer, data.Fill, context);
		}

		if (data.Outline != null)
		{
			WriteLine(writer, "ln", data.Outline, context);
		}

		// Extended data.
		(data.Tag as PropertyBag)?.WriteElements(writer, CtShapePropertiesLocalNameOrder);

		writer.WriteEndElement();
	}

	/// <exclude />
	public static void WriteTextRun(XmlWriter2 writer, ChartOptionsProvider context, string elementName, TextFormatData data)
	{
		if (data == null)
		{
			return;
		}

		// The PropertyBag is read once and used at three points in the child sequence. A null tag
		// skips all three.
		var tag = data.Tag as PropertyBag;
		writer.WriteStartElement(elementName);
		writer.WriteAttribute("b", data.Bold);
		writer.WriteAttribute("i", data.Italic);
		if (data.Size != null)
		{
			// Size, spacing and kerning are stored as scaled longs and converted with
			// FromScaledLong before writing.
			writer.WriteAttribute("sz", DrawingXmlConverter.FromScaledLong(data.Size.Value));
		}

		if (data.Underline != null)
		{
			writer.WriteAttribute("u", LookupCache.GetName(data.Underline.Value));
		}

		if (data.Strikethrough != null)
		{
			writer.WriteAttribute("strike", LookupCache.GetName(data.Strikethrough.Value));
		}

		if (data.Baseline != null)
		{
			writer.WriteAttribute("baseline", DrawingXmlConverter.FormatPercentage(data.Baseline.Value));
		}

		if (data.Capitalization != null)
		{
			writer.WriteAttribute("cap", LookupCache.GetName(data.Capitalization.Value));
		}

		writer.WriteAttribute(StringTable.GetLabel(-535077064), data.NormalizeHeights);
		if (data.Spacing != null)
		{
			writer.WriteAttribute("spc", DrawingXmlConverter.FromScaledLong(data.Spacing.Value));
		}

		if (data.Kerning != null)
		{
			writer.WriteAttribute("kern", DrawingXmlConverter.FromScaledLong(data.Kerning.Value));
		}

		writer.WriteAttribute("altLang", data.AlternativeLanguage);
		writer.WriteAttribute("dirty", data.Dirty);
		writer.WriteAttribute("err", data.SpellingError);
		writer.WriteAttribute("kumimoji", data.Kumimoji);
		writer.WriteAttribute("lang", data.Language);
		writer.WriteAttribute("noProof", data.NoProofing);
		writer.WriteAttribute("smtClean", data.SmartTagClean);
		writer.WriteAttribute("smtId", data.SmartTagId);

		if (data.Outline != null)
		{
			WriteLine(writer, "ln", data.Outline, context);
		}

		if (data.Fill != null)
		{
			WriteFill(writer, data.Fill, context);
		}

		// Extended data.
		if (tag != null)
		{
			tag.WriteElements(writer, CtTextCharacterPropertiesEffectOrder);
		}

		if (data.Highlight != null)
		{
			writer.WriteStartElement("highlight");
			WriteColor(writer, data.Highlight);
			writer.WriteEndElement();
		}

		// When the follow-text flag is true, it wins over an explicit underline stroke. The stroke
		// is written only when the flag is null or false.
		if (data.UnderlineStrokeFollowText == true)
		{
			writer.WriteEmpty("uLnTx");
		}
		else if (data.UnderlineStroke != null)
		{
			WriteLine(writer, "uLn", data.UnderlineStroke, context);
		}

		// The underline fill works the same way. When UnderlineFillFollowText is true, uFillTx is
		// written and UnderlineFill is ignored; otherwise the fill goes inside a uFill wrapper.
		if (data.UnderlineFillFollowText == true)
		{
			writer.WriteEmpty("uFillTx");
		}
		else if (data.UnderlineFill != null)
		{
			writer.WriteStartElement("uFill");
			WriteFill(writer, data.UnderlineFill, context);
			writer.WriteEndElement();
		}

		if (data.LatinFont != null)
		{
			WriteDrawingTextFont(writer, "latin", data.LatinFont.Value);
		}

		if (data.EastAsianFont != null)
		{
			WriteDrawingTextFont(writer, "ea", data.EastAsianFont.Value);
		}

		if (data.ComplexScriptFont != null)
		{
			WriteDrawingTextFont(writer, "cs", data.ComplexScriptFont.Value);
		}

		if (data.SymbolFont != null)
		{
			WriteDrawingTextFont(writer, "sym", data.SymbolFont.Value);
		}

		if (tag != null)
		{
			tag.WriteElements(writer, CtTextCharacterPropertiesTrailingOrder);
		}

		if (data.RightToLeft == true)
		{
			writer.WriteEmpty("rtl");
		}

		if (tag != null)
		{
			tag.WriteElements(writer, StringTable.GetLabel(-535091187));
		}

		writer.WriteEndElement();
	}

	/// <exclude />
	public static string ConvertShapeType(ShapeType shapeType)
	{
		return LookupCache.GetName(shapeType);
	}

	/// <exclude />
	public static void WriteGeometryAdjustments(XmlWriter2 writer, IDictionary<string, double> guideList)
	{
		writer.WriteStartElement("avLst");
		if (guideList != null)
		{
			foreach (var item in guideList)
			{
				if (!double.IsNaN(item.Value))
				{
					WriteShapeGuide(writer, item.Key, GetAdjustmentValue(item.Value));
				}
			}
		}

		writer.WriteEndElement();
	}

	private static void WriteShapeGuide(XmlWriter2 writer, string name, string formula)
	{
		writer.WriteStartElement("gd");
		writer.WriteAttribute("name", name);
		writer.WriteAttribute("fmla", formula);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Uses the invariant culture so the decimal separator is always a dot. For example, 50000
	/// gives "val 50000" and 0.5 gives "val 0.5" in every locale.
	/// </summary>
	private static string GetAdjustmentValue(double value)
	{
		return string.Format(CultureInfo.InvariantCulture, "val {0}", value);
	}

	/// <exclude />
	public static void WriteTextBox(XmlWriter2 writer, TextBoxFormatData data)
	{
		writer.WriteStartElement("bodyPr");
		if (data != null)
		{
			if (data.Anchor != null)
			{
				writer.WriteAttribute("anchor", LookupCache.GetName(data.Anchor.Value));
			}

			writer.WriteAttribute("anchorCtr", data.AnchorCenter);
			if (data.VerticalText != null)
			{
				writer.WriteAttribute("vert", LookupCache.GetName(data.VerticalText.Value));
			}

			if (data.InsetLeft != null)
			{
				writer.WriteAttribute("lIns", DrawingXmlConverter.FormatLength(data.InsetLeft.Value));
			}

			if (data.InsetTop != null)
			{
				writer.WriteAttribute("tIns", DrawingXmlConverter.FormatLength(data.InsetTop.Value));
			}

			if (data.InsetRight != null)
			{
				writer.WriteAttribute("rIns", DrawingXmlConverter.FormatLength(data.InsetRight.Value));
			}

			if (data.InsetBottom != null)
			{
				writer.WriteAttribute("bIns", DrawingXmlConverter.FormatLength(data.InsetBottom.Value));
			}

			if (data.Wrap != null)
			{
				// A true Wrap value is written as "square" and false as "none". A null Wrap writes
				// no attribute.
				writer.WriteAttribute("wrap", data.Wrap.Value ? "square" : "none");
			}

			writer.WriteAttribute("numCol", data.ColumnNumber);
			if (data.ColumnSpacing != null)
			{
				writer.WriteAttribute("spcCol", DrawingXmlConverter.FormatLength(data.ColumnSpacing.Value));
			}

			writer.WriteAttribute("rot", data.Rotation);
			writer.WriteAttribute("spcFirstLastPara", data.ParagraphSpacing);

			if (data.VerticalOverflow != null)
			{
				writer.WriteAttribute("vertOverflow", LookupCache.GetName(data.VerticalOverflow.Value));
			}

			if (data.HorizontalOverflow != null)
			{
				writer.WriteAttribute("horzOverflow", LookupCache.GetName(data.HorizontalOverflow.Value));
			}

			writer.WriteAttribute("rtlCol", data.ColumnRightToLeft);
			writer.WriteAttribute("fromWordArt", data.FromWordArt);
			writer.WriteAttribute("forceAA", data.ForceAntiAlias);
			writer.WriteAttribute("upright", data.Upright);
			writer.WriteAttribute("compatLnSpc", data.CompatibleLineSpacing);
			// None writes noAutofit and ResizeShapeToFitText writes spAutoFit.
			// ShrinkTextOnOverflow writes normAutofit with optional font scale and line-spacing
			// reduction.
			switch (data.AutoFit)
			{
				case TextAutoFit.None:
					writer.WriteEmpty("noAutofit");
					break;
				case TextAutoFit.ShrinkTextOnOverflow:
					writer.WriteStartElement("normAutofit");
					if (data.NormalAutoFitFontScale != null)
					{
						writer.WriteAttribute("fontScale", DrawingXmlConverter.FormatPercentage(data.NormalAutoFitFontScale.Value));
					}

					if (data.NormalAutoFitLineSpaceReduction != null)
					{
						writer.WriteAttribute("lnSpcReduction", DrawingXmlConverter.FormatPercentage(data.NormalAutoFitLineSpaceReduction.Value));
					}

					writer.WriteEndElement();
					break;
				case TextAutoFit.ResizeShapeToFitText:
					writer.WriteEmpty("spAutoFit");
					break;
			}
		}

		writer.WriteEndElement();
	}

	/// <exclude />
	public static void WriteParagraphs(XmlWriter2 writer, ParagraphFormatList<TextParagraphFormatData> data, ImagePartWriter context, string elementName)
	{
		if (data == null)
		{
			return;
		}

		writer.WriteStartElement(elementName);
		if (data.Count > 0)
		{
			WriteParagraph(writer, data[0], context, "defPPr", null, false);

			for (var i = 1; i < data.Count; i++)
			{
				WriteParagraph(writer, data[i], context, "lvl" + i + "pPr", null, false);
			}
		}

		writer.WriteEndElement();
	}

	/// <exclude />
	public static void WriteParagraph(XmlWriter2 writer, TextParagraphFormatData data, ChartOptionsProvider context, string elementName, TextFormatData defaultRunFormat, bool writeIfEmpty)
	{
		if (data == null && !writeIfEmpty)
		{
			return;
		}

		writer.WriteStartElement(elementName ?? "defPPr");
		if (data != null)
		{
			if (data.Alignment != null)
			{
				writer.WriteAttribute("algn", LookupCache.GetName(data.Alignment.Value));
			}

			if (data.LeftMargin != null)
			{
				writer.WriteAttribute("marL", DrawingXmlConverter.FormatLength(data.LeftMargin.Value));
			}

			if (data.RightMargin != null)
			{
				writer.WriteAttribute("marR", DrawingXmlConverter.FormatLength(data.RightMargin.Value));
			}

			if (data.Indent != null)
			{
				writer.WriteAttribute("indent", DrawingXmlConverter.FormatLength(data.Indent.Value));
			}

			if (data.DefaultTabSize != null)
			{
				writer.WriteAttribute("defTabSz", DrawingXmlConverter.FormatLength(data.DefaultTabSize.Value));
			}

			writer.WriteAttribute("lvl", data.Level);
			if (data.RightToLeft != null)
			{
				writer.WriteAttribute("rtl", data.RightToLeft);
			}

			if (data.LineSpacing != null)
			{
				WriteTextSpacing(writer, "lnSpc", data.LineSpacing.Value);
			}

			if (data.SpaceBefore != null)
			{
				WriteTextSpacing(writer, "spcBef", data.SpaceBefore.Value);
			}

			if (data.SpaceAfter != null)
			{
				WriteTextSpacing(writer, "spcAft", data.SpaceAfter.Value);
			}

			// Each bullet property is written in one of two ways. If its follow-text flag is true,
			// an empty ...Tx element is written; otherwise the explicit value is written, if one
			// is set.
			if (data.BulletColorFollowText == true)
			{
				writer.WriteEmpty("buClrTx");
			}
			else if (data.BulletColor != null)
			{
				writer.WriteStartElement("buClr");
				WriteColor(writer, data.BulletColor);
				writer.WriteEndElement();
			}

			if (data.BulletSizeFollowText == true)
			{
				writer.WriteEmpty("buSzTx");
			}
			else if (data.BulletSizePoint == true)
			{
				// Point-based bullet size asks the data for an absolute size given a reference
				// length of 0. If that returns null, no size element is written.
				var size = data.GetBulletAbsoluteSize((Length) 0d);
				if (size != null)
				{
					writer.WriteStartElement("buSzPts");
					writer.WriteAttribute("val", DrawingXmlConverter.FromScaledLong((long) size.Value));
					writer.WriteEndElement();
				}
			}
			else if (data.BulletSizePoint == false && data.BulletRelativeSize != null)
			{
				writer.WriteStartElement("buSzPct");
				writer.WriteAttribute("val", DrawingXmlConverter.FormatPercentage(data.BulletRelativeSize.Value));
				writer.WriteEndElement();
			}

			if (data.BulletFontFollowText == true)
			{
				writer.WriteEmpty("buFontTx");
			}
			else if (data.BulletFont != null)
			{
				WriteDrawingTextFont(writer, "buFont", data.BulletFont.Value);
			}

			switch (data.BulletType)
			{
				case ListType.None:
					writer.WriteEmpty("buNone");
					break;
				case ListType.Bullet:
					writer.WriteStartElement("buChar");
					writer.WriteAttribute("char", data.BulletCharacter);
					writer.WriteEndElement();
					break;
				case ListType.Picture:
					// Picture bullets need the context to write the picture content. Without a
					// context, the bullet type element is left out entirely.
					if (context == null)
					{
						break;
					}

					writer.WriteStartElement("buBlip");
					WritePictureContent(writer, data.BulletPicture, context);
					writer.WriteEndElement();
					break;
				case ListType.Number:
					writer.WriteStartElement("buAutoNum");
					writer.WriteAttribute("startAt", data.BulletNumberStartAt);
					if (data.BulletNumberType != null)
					{
						writer.WriteAttribute("type", LookupCache.GetName(data.BulletNumberType.Value));
					}

					writer.WriteEndElement();
					break;
			}

			if (data.TabList != null)
			{
				writer.WriteStartElement("tabLst");
				foreach (var tabStop in data.TabList)
				{
					writer.WriteStartElement("tab");
					writer.WriteAttribute("pos", DrawingXmlConverter.FormatLength(tabStop.Length()));
					writer.WriteAttribute("algn", LookupCache.GetName<TabAlignment>(tabStop.Unit()));
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}
		}

		// defaultRunFormat, when given, replaces the paragraph's own DefaultTextRun. If
		// writeIfEmpty is true but both are null, WriteTextRun receives null and returns at once,
		// so no defRPr appears.
		if (writeIfEmpty || data?.DefaultTextRun != null || defaultRunFormat != null)
		{
			WriteTextRun(writer, context, "defRPr", defaultRunFormat ?? data?.DefaultTextRun);
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// A null value writes nothing. Otherwise the value is scaled by 100000 and truncated, so 0.25
	/// is written as 25000.
	/// </summary>
	private static void WritePositivePercent(XmlWriter2 writer, double? value)
	{
		if (value == null)
		{
			return;
		}

		writer.WriteStartElement("pct");
		writer.WriteAttribute(StringTable.GetLabel(-535080359), (int) (value.Value * 100000));
		writer.WriteAttribute("nsmap", "http://schemas.openxmlformats.org/drawingml/2006/main");
		writer.WriteEndElement();
	}

	/// <summary>
	/// Percent spacing is written as spcPct with a percentage value. Otherwise the value is cast to
	/// long and written as spcPts through FromScaledLong, all inside the caller's wrapper element.
	/// </summary>
	private static void WriteTextSpacing(XmlWriter2 writer, string elementName, TextSpacing spacing)
	{
		writer.WriteStartElement(elementName);
		if (spacing.IsPercent)
		{
			writer.WriteStartElement("spcPct");
			writer.WriteAttribute("val", DrawingXmlConverter.FormatPercentage(spacing.Percent));
			writer.WriteEndElement();
		}
		else
		{
			writer.WriteStartElement("spcPts");
			writer.WriteAttribute("val", DrawingXmlConverter.FromScaledLong((long) spacing.Value));
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

	/// <exclude />
	public static void WriteColorScheme(XmlWriter2 writer, ArgumentGroup data)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535074377));
		WriteColorSchemeEntry(writer, data.GetSecond(), StringTable.GetLabel(-535074393));
		WriteColorSchemeEntry(writer, data.GetFirst(), StringTable.GetLabel(-535074347));
		WriteColorSchemeEntry(writer, data.GetThird(), StringTable.GetLabel(-535074363));
		WriteColorMapping(writer, data.GetFourth());
		writer.WriteEndElement();
	}

	/// <exclude />
	public static void WriteColorSchemeEntry(XmlWriter2 writer, IndexedEntry entry, string elementName)
	{
		writer.WriteStartElement(elementName);
		writer.WriteAttribute(StringTable.GetLabel(-535086377), entry.GetIndex());
		WriteColor(writer, entry.GetTarget());
		writer.WriteEndElement();
	}

	/// <exclude />
	public static void WriteColorMapping(XmlWriter2 writer, ColorMapData data)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535074313));
		writer.WriteAttribute(StringTable.GetLabel(-535086377), LookupCache.GetName<Severity>(data.GetSeverity()));
		WriteColor(writer, data.GetColor());
		writer.WriteEndElement();
	}
}
