/*
 * Turns DrawingML XML from Open XML spreadsheet parts into drawing format data: shape fills and
 * outlines, colors and their transforms, text run and paragraph formatting, text box body
 * properties, list styles, picture bullets and shape style references. Each public reader switches
 * on attribute keys or child element names and hands known children to private readers. ReadFill
 * and ReadColor are the shared hubs that most other readers call. ReadShapeFormat and
 * ReadTextFormat collect unhandled children in a PreservedOpenXmlFragment, which becomes the
 * result's Tag only when preserveUnsupportedFeatures is set. Only ReadBlip reads anything beyond
 * the XML, using the part reader's relationships and package context.
 */
using System.Collections.Generic;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Drawing;

namespace GemBox.Spreadsheet.OpenXml.Drawing
{
	using GemBox.Caching;
	using GemBox.DrawingML;
	using GemBox.OpenXml;
	using GemBox.OpenXml.Compatibility;
	using GemBox.OpenXml.IO.Packaging;
	using GemBox.OpenXml.Xml;
	using GemBox.Spreadsheet;
	using GemBox.Spreadsheet.Drawing;
	using GemBox.Xml;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.IO;
	
	/// <summary>
	/// The class has no fields, so each reader depends only on its arguments. ReadBodyProperties is
	/// the one reader that may modify an object passed in rather than build a new one.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Big part of the functionality.")]
	internal static class ShapeReaderUtility
	{
		#region Shape format

		/// <summary>
		/// Walks the color element's children in document order and adds one ColorTransformData per
		/// recognised transform name, so the list keeps the order in which the transforms appear.
		/// Children with any other name are skipped silently.
		/// </summary>
		private static IList<ColorTransformData> ReadColorTransforms(XElement clr)
		{
			List<ColorTransformData> data = new List<ColorTransformData>();

			foreach (var element in clr.Elements)
			{
				switch (element.Name)
				{
					case "tint":
						// Most transforms read their val attribute as a percentage through
						// DrawingConvert.FromPercentage, for example the tint, shade, alpha, sat,
						// lum and per-channel entries.
						data.Add(new ColorTransformData(ColorTransformDataType.Tint, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "shade":
						data.Add(new ColorTransformData(ColorTransformDataType.Shade, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "comp":
						// comp, inv, gray, gamma and invGamma carry no value in the XML, so NaN
						// marks their parameter as absent rather than zero.
						data.Add(new ColorTransformData(ColorTransformDataType.Comp, Double.NaN));
						break;
					case "inv":
						data.Add(new ColorTransformData(ColorTransformDataType.Inv, Double.NaN));
						break;
					case "gray":
						data.Add(new ColorTransformData(ColorTransformDataType.Gray, Double.NaN));
						break;
					case "alpha":
						data.Add(new ColorTransformData(ColorTransformDataType.Alpha, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "alphaOff":
						data.Add(new ColorTransformData(ColorTransformDataType.AlphaOff, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "alphaMod":
						data.Add(new ColorTransformData(ColorTransformDataType.AlphaMod, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "hue":
						// Only hue and hueOff are angles and go through FromAngle. hueMod is a
						// scaling factor, so it is read as a percentage like the other *Mod
						// transforms.
						data.Add(new ColorTransformData(ColorTransformDataType.Hue, DrawingConvert.FromAngle(element["val"])));
						break;
					case "hueOff":
						data.Add(new ColorTransformData(ColorTransformDataType.HueOff, DrawingConvert.FromAngle(element["val"])));
						break;
					case "hueMod":
						data.Add(new ColorTransformData(ColorTransformDataType.HueMod, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "sat":
						data.Add(new ColorTransformData(ColorTransformDataType.Sat, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "satOff":
						data.Add(new ColorTransformData(ColorTransformDataType.SatOff, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "satMod":
						data.Add(new ColorTransformData(ColorTransformDataType.SatMod, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "lum":
						data.Add(new ColorTransformData(ColorTransformDataType.Lum, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "lumOff":
						data.Add(new ColorTransformData(ColorTransformDataType.LumOff, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "lumMod":
						data.Add(new ColorTransformData(ColorTransformDataType.LumMod, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "red":
						data.Add(new ColorTransformData(ColorTransformDataType.Red, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "redOff":
						data.Add(new ColorTransformData(ColorTransformDataType.RedOff, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "redMod":
						data.Add(new ColorTransformData(ColorTransformDataType.RedMod, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "green":
						data.Add(new ColorTransformData(ColorTransformDataType.Green, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "greenOff":
						data.Add(new ColorTransformData(ColorTransformDataType.GreenOff, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "greenMod":
						data.Add(new ColorTransformData(ColorTransformDataType.GreenMod, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "blue":
						data.Add(new ColorTransformData(ColorTransformDataType.Blue, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "blueOff":
						data.Add(new ColorTransformData(ColorTransformDataType.BlueOff, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "blueMod":
						data.Add(new ColorTransformData(ColorTransformDataType.BlueMod, DrawingConvert.FromPercentage(element["val"])));
						break;
					case "gamma":
						data.Add(new ColorTransformData(ColorTransformDataType.Gamma, Double.NaN));
						break;
					case "invGamma":
						data.Add(new ColorTransformData(ColorTransformDataType.InvGamma, Double.NaN));
						break;
				}
			}

			// A color with no recognised transform gets null rather than an empty array. Color
			// data constructors therefore receive null for a plain color.
			return (data.Count > 0) ? data.ToArray() : null;
		}

		/// <summary>
		/// Returns the first recognised color child and ignores any that follow. It returns null
		/// when the element has none, as with an empty solidFill or fgClr.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Big part of the functionality.")]
		private static ColorData ReadColor(XElement clr)
		{
			foreach (var element in clr.Elements)
			{
				switch (element.Name)
				{
					case "scrgbClr":
						return ReadRgbPercentageColor(element);
					case "srgbClr":
						return ReadRgbHexColor(element);
					case "hslClr":
						return ReadHslColor(element);
					case "sysClr":
						return ReadSystemColor(element);
					case "schemeClr":
						return ReadSchemeColor(element);
					case "prstClr":
						return ReadPresetColor(element);
				}
			}

			return null;
		}

		private static ColorData ReadRgbPercentageColor(XElement scrgbClr)
		{
			// Red, green and blue are percentages here, unlike srgbClr's hex triplet. Transforms
			// are read from the same element's children.
			return new RgbPercentColorData(
				DrawingConvert.FromPercentage(scrgbClr["r"]), DrawingConvert.FromPercentage(scrgbClr["g"]), DrawingConvert.FromPercentage(scrgbClr["b"]), ReadColorTransforms(scrgbClr));
		}

		private static ColorData ReadRgbHexColor(XElement srgbClr)
		{
			// The val result is unwrapped with .Value, so an srgbClr must carry a val that FromHex
			// can turn into a value.
			return new RgbHexColorData(DrawingConvert.FromHex(srgbClr["val"]).Value, ReadColorTransforms(srgbClr));
		}

		private static ColorData ReadHslColor(XElement hslClr)
		{
			return new HslColorData(DrawingConvert.FromAngle(hslClr["hue"]), DrawingConvert.FromPercentage(hslClr["sat"]), DrawingConvert.FromPercentage(hslClr["lum"]), ReadColorTransforms(hslClr));
		}

		private static ColorData ReadSystemColor(XElement sysClr)
		{
			// lastClr is passed on as FromHex returns it, without .Value. This differs from
			// srgbClr, so a system color may come through without its cached last color.
			return new SystemColorData(XEnumSerializer.Deserialize<ColorDataName>(sysClr["val"]), DrawingConvert.FromHex(sysClr["lastClr"]), ReadColorTransforms(sysClr));
		}

		private static ColorData ReadSchemeColor(XElement schemeClr)
		{
			return new SchemeColorData(XEnumSerializer.Deserialize<ColorDataName>(schemeClr["val"]), ReadColorTransforms(schemeClr));
		}

		private static ColorData ReadPresetColor(XElement prstClr)
		{
			return new PresetColorData(XEnumSerializer.Deserialize<ColorDataName>(prstClr["val"]), ReadColorTransforms(prstClr));
		}

		/// <summary>
		/// Each side defaults to 0 when its attribute is missing, and unknown attributes are
		/// ignored.
		/// </summary>
		private static RelativeRectangle ReadRelativeRectangle(XElement rect)
		{
			double left = 0d, top = 0d, right = 0d, bottom = 0d;

			foreach (var pair in rect.Attributes)
			{
				switch (pair.Key)
				{
					case "l":
						left = DrawingConvert.FromPercentage(pair.Value);
						break;
					case "t":
						top = DrawingConvert.FromPercentage(pair.Value);
						break;
					case "r":
						right = DrawingConvert.FromPercentage(pair.Value);
						break;
					case "b":
						bottom = DrawingConvert.FromPercentage(pair.Value);
						break;
				}
			}

			// The constructor takes left, right, top, bottom, which differs from the l, t, r, b
			// order of the XML. Keep that order when changing this line.
			return new RelativeRectangle(left, right, top, bottom);
		}

		private static SolidFillFormatData ReadSolidFill(XElement solidFill)
		{
			// Color is null when solidFill has no recognised color child, because ReadColor
			// returns null in that case.
			return new SolidFillFormatData { Color = ReadColor(solidFill) };
		}

		/// <summary>
		/// Reads the flip and rotWithShape attributes first, then the gsLst, lin, path and tileRect
		/// children. If neither lin nor path is present, GradientType keeps the value given by the
		/// GradientFillFormatData constructor.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Big part of the functionality.")]
		private static GradientFillFormatData ReadGradientFill(XElement gradFill)
		{
			var format = new GradientFillFormatData();

			foreach (var pair in gradFill.Attributes)
			{
				switch (pair.Key)
				{
					case "flip":
						format.Flip = XEnumSerializer.Deserialize<PositionOptions>(pair.Value);
						break;
					case "rotWithShape":
						format.RotateWithShape = ValueConvert.Parse<bool>(pair.Value);
						break;
				}
			}

			foreach (var element in gradFill.Elements)
			{
				switch (element.Name)
				{
					case "gsLst":
						// Every child of gsLst is taken as a stop without checking its name. Each
						// stop gets its position from pos and its color from ReadColor.
						format.Stops = new ValueTypeCollection<GradientStopData>();

						foreach (var stop in element.Elements)
							format.Stops.Add(new GradientStopData(DrawingConvert.FromPercentage(stop["pos"]), ReadColor(stop)));

						// An empty gsLst is replaced by the shared frozen empty collection rather
						// than kept as a fresh mutable one. If gsLst is absent, Stops keeps its
						// default.
						if (format.Stops.Count == 0)
							format.Stops = ValueTypeCollection<GradientStopData>.EmptyFrozen;

						break;
					case "lin":
						format.GradientType = GradientFillFormatDataType.Linear;

						foreach (var pair in element.Attributes)
						{
							switch (pair.Key)
							{
								case "ang":
									format.Angle = DrawingConvert.FromAngle(pair.Value);
									break;
								case "scaled":
									format.Scaled = ValueConvert.Parse<bool>(pair.Value);
									break;
							}
						}
						break;
					case "path":
						// A path gradient takes its type from the path attribute through the same
						// enum as the linear case. fillToRect is its only child that is read.
						format.GradientType = XEnumSerializer.Deserialize<GradientFillFormatDataType>(element["path"]);

						foreach (var subElement in element.Elements)
						{
							if (subElement.Name == "fillToRect")
								format.FillRectangle = ReadRelativeRectangle(subElement);
						}
						break;
					case "tileRect":
						// tileRect is a direct child of gradFill, not of path, so it is read at
						// this level.
						format.TileRectangle = ReadRelativeRectangle(element);
						break;
				}
			}

			return format;
		}

		private static PictureFillFormatData ReadPictureFill(XElement blipFill)
		{
			// The blipFill is kept as raw XML and not parsed. Unlike ReadBlip, no relationship is
			// resolved and no picture stream is loaded here.
			return new PictureFillFormatData { Xml = blipFill.Xml };
		}

		private static PatternFillFormatData ReadPatternFill(XElement pattFill)
		{
			var format = new PatternFillFormatData();

			foreach (var pair in pattFill.Attributes)
			{
				// Only prst is read from the attributes. A missing prst leaves PatternType at its
				// default, and a missing fgClr or bgClr leaves that color unset.
				if (pair.Key == "prst")
					format.PatternType = XEnumSerializer.Deserialize<PatternFillFormatDataType>(pair.Value);
			}

			foreach (var element in pattFill.Elements)
			{
				switch (element.Name)
				{
					case "fgClr":
						format.ForegroundColor = ReadColor(element);
						break;
					case "bgClr":
						format.BackgroundColor = ReadColor(element);
						break;
				}
			}

			return format;
		}

		private static LineFormatDataArrow ReadLineEndProperties(XElement end)
		{
			// These defaults apply when an attribute is missing: no arrow, and 0 for both width
			// and length.
			var type = LineFormatDataArrowType.NoArrow;
			var width = 0;
			var length = 0;

			foreach (var pair in end.Attributes)
			{
				switch (pair.Key)
				{
					case "type":
						type = XEnumSerializer.Deserialize<LineFormatDataArrowType>(pair.Value);
						break;
					case "w":
						width = DrawingConvert.FromLineEndSize(pair.Value);
						break;
					case "len":
						length = DrawingConvert.FromLineEndSize(pair.Value);
						break;
				}
			}

			// Width and length are packed into one value as width * 3 + length, which the cast
			// turns into the size enum. For example, width 2 and length 1 give 7. Changing either
			// operand changes which size is picked.
			return new LineFormatDataArrow(type, (LineFormatDataArrowSize)(width * 3 + length));
		}

		private static TextFontData ReadTextFontData(XElement element)
		{
			// All five font attributes are stored as raw strings, and any that are missing stay
			// null. panose, pitchFamily and charset are not parsed here.
			string typeface = null, panose = null, pitchFamily = null, charset = null, script = null;

			foreach (var pair in element.Attributes)
			{
				switch (pair.Key)
				{
					case "charset":
						charset = pair.Value;
						break;
					case "panose":
						panose = pair.Value;
						break;
					case "pitchFamily":
						pitchFamily = pair.Value;
						break;
					case "typeface":
						typeface = pair.Value;
						break;
					case "script":
						script = pair.Value;
						break;
				}
			}

			return new TextFontData(typeface, panose, pitchFamily, charset, script);
		}

		/// <summary>
		/// uFill wraps its fill in a child element, so only the first child is read, through
		/// ReadFill. A child that is not a fill name, or no child at all, gives null.
		/// </summary>
		private static FillFormatData ReadUnderlineFill(XElement uFill)
		{
			foreach (var element in uFill.Elements)
				return ReadFill(element);

			return null;
		}

		/// <summary>
		/// Switches on the element's own name, not on its children. noFill and grpFill map to the
		/// shared EmptyFillFormatData instances, and any other name gives null. Most callers only
		/// call this after matching one of these names themselves.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Big part of the functionality.")]
		public static FillFormatData ReadFill(XElement fill)
		{
			switch (fill.Name)
			{
				case "noFill":
					return EmptyFillFormatData.None;
				case "solidFill":
					return ReadSolidFill(fill);
				case "gradFill":
					return ReadGradientFill(fill);
				case "blipFill":
					return ReadPictureFill(fill);
				case "pattFill":
					return ReadPatternFill(fill);
				case "grpFill":
					return EmptyFillFormatData.Group;
			}

			return null;
		}

		/// <summary>
		/// Reads the line attributes first and then the child elements. A later child of the same
		/// kind overwrites an earlier one, so with two join elements the last one wins.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Big part of the functionality.")]
		public static LineFormatData ReadOutline(XElement ln)
		{
			var format = new LineFormatData();

			foreach (var pair in ln.Attributes)
			{
				switch (pair.Key)
				{
					case "w":
						// w is stored as the raw integer parsed from the XML, with no
						// DrawingConvert step, unlike the dash and miter values below.
						format.Width = ValueConvert.Parse<int>(pair.Value);
						break;
					case "cap":
						format.CapType = XEnumSerializer.Deserialize<LineFormatDataCapType>(pair.Value);
						break;
					case "cmpd":
						format.CompoundType = XEnumSerializer.Deserialize<LineFormatDataCompoundType>(pair.Value);
						break;
					case "algn":
						format.PenAlignment = XEnumSerializer.Deserialize<LineFormatDataPenAlignment>(pair.Value);
						break;
				}
			}

			foreach (var element in ln.Elements)
			{
				switch (element.Name)
				{
					case "noFill":
					case "solidFill":
					case "gradFill":
					case "blipFill":
					case "pattFill":
					case "grpFill":
						format.Fill = ReadFill(element);
						break;
					case "prstDash":
						foreach (var pair in element.Attributes)
						{
							if (pair.Key == "val")
								format.DashType = XEnumSerializer.Deserialize<LineFormatDataDashType>(pair.Value);
						}
						break;
					case "custDash":
						// DashType is set to Custom before the stops are read. An empty custDash
						// therefore still yields Custom, with the shared frozen empty Dashes
						// collection.
						format.DashType = LineFormatDataDashType.Custom;
						format.Dashes = new ValueTypeCollection<DashStop>();

						foreach (var dashStop in element.Elements)
						{
							// Only ds children become dash stops. Their dash and space lengths d
							// and sp are read as percentages.
							if (dashStop.Name == "ds")
								format.Dashes.Add(new DashStop(DrawingConvert.FromPercentage(dashStop["d"]), DrawingConvert.FromPercentage(dashStop["sp"])));
						}

						if (format.Dashes.Count == 0)
							format.Dashes = ValueTypeCollection<DashStop>.EmptyFrozen;

						break;
					case "round":
						format.JoinType = LineFormatDataJoinType.Round;
						break;
					case "bevel":
						format.JoinType = LineFormatDataJoinType.Bevel;
						break;
					case "miter":
						format.JoinType = LineFormatDataJoinType.Miter;

						foreach (var pair in element.Attributes)
						{
							if (pair.Key == "lim")
								format.MiterJoinLimit = DrawingConvert.FromPercentage(pair.Value);
						}
						break;
					case "headEnd":
						format.BeginArrow = ReadLineEndProperties(element);
						break;
					case "tailEnd":
						format.EndArrow = ReadLineEndProperties(element);
						break;
					case "extLst":
						// extLst is listed explicitly so that extension data is ignored. No other
						// branch has a default case.
						break;
				}
			}

			return format;
		}

		/// <summary>
		/// Fills and ln are the only children parsed into typed data. Every other spPr child is
		/// stored by name as raw XML in the fragment.
		/// </summary>
		public static ShapeFormatData ReadShapeFormat(XElement spPr, bool preserveUnsupportedFeatures)
		{
			var format = new ShapeFormatData();
			var fragment = new PreservedOpenXmlFragment();

			foreach (var element in spPr.Elements)
			{
				switch (element.Name)
				{
					case "noFill":
					case "solidFill":
					case "gradFill":
					case "blipFill":
					case "pattFill":
					case "grpFill":
						format.Fill = ReadFill(element);
						break;

					case "ln":
						format.Outline = ReadOutline(element);
						break;

					default:
						fragment[element.Name] = element.Xml;
						break;
				}
			}

			// The fragment is always built, but without preserveUnsupportedFeatures it is thrown
			// away and Tag stays unset.
			if (preserveUnsupportedFeatures)
				format.Tag = fragment;

			return format;
		}

		#endregion

		#region Text format

		/// <summary>
		/// Reads every known run attribute and font, fill and underline child. Attributes and
		/// elements that are not handled go into one shared fragment.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Big part of the functionality.")]
		public static TextFormatData ReadTextFormat(XElement element, bool preserveUnsupportedFeatures)
		{
			var format = new TextFormatData();
			var fragment = new PreservedOpenXmlFragment();

			foreach (var pair in element.Attributes)
			{
				switch (pair.Key)
				{
					case "b":
						format.Bold = ValueConvert.Parse<bool>(pair.Value);
						break;
					case "i":
						format.Italic = ValueConvert.Parse<bool>(pair.Value);
						break;
					case "sz":
						// DrawingML stores sz, spc and kern as integers in hundredths of a point,
						// for example sz="1100" for 11 pt. Each is parsed as an int before
						// conversion.
						format.Size = DrawingConvert.FromPointIncrementOf100(ValueConvert.Parse<int>(pair.Value));
						break;
					case "u":
						format.Underline = XEnumSerializer.Deserialize<TextFormatUnderlineStyle>(pair.Value);
						break;
					case "strike":
						format.Strikethrough = XEnumSerializer.Deserialize<TextFormatStrikethroughType>(pair.Value);
						break;
					case "baseline":
						format.Baseline = DrawingConvert.FromPercentage(pair.Value);
						break;
					case "cap":
						format.Capitalization = XEnumSerializer.Deserialize<TextFormatCapsType>(pair.Value);
						break;
					case "normalizeH":
						format.NormalizeHeights = ValueConvert.Parse<bool>(pair.Value);
						break;
					case "spc":
						format.Spacing = DrawingConvert.FromPointIncrementOf100(ValueConvert.Parse<int>(pair.Value));
						break;
					case "kern":
						format.Kerning = DrawingConvert.FromPointIncrementOf100(ValueConvert.Parse<int>(pair.Value));
						break;
					case "altLang":
						format.AlternativeLanguage = pair.Value;
						break;
					case "dirty":
						format.Dirty = ValueConvert.Parse<bool>(pair.Value);
						break;
					case "err":
						format.SpellingError = ValueConvert.Parse<bool>(pair.Value);
						break;
					case "kumimoji":
						format.Kumimoji = ValueConvert.Parse<bool>(pair.Value);
						break;
					case "lang":
						format.Language = pair.Value;
						break;
					case "noProof":
						format.NoProofing = ValueConvert.Parse<bool>(pair.Value);
						break;
					case "smtClean":
						format.SmartTagClean = ValueConvert.Parse<bool>(pair.Value);
						break;
					case "smtId":
						format.SmartTagId = ValueConvert.Parse<uint>(pair.Value);
						break;
					default:
						// Unknown attributes are stored under an "attribute/" prefix so they
						// cannot collide with element names kept in the same fragment.
						fragment["attribute/" + pair.Key] = pair.Value;
						break;
				}
			}

			foreach (var subElement in element.Elements)
			{
				switch (subElement.Name)
				{
					case "latin":
						format.LatinFont = ReadTextFontData(subElement);
						break;
					case "ea":
						format.EastAsianFont = ReadTextFontData(subElement);
						break;
					case "cs":
						format.ComplexScriptFont = ReadTextFontData(subElement);
						break;
					case "sym":
						format.SymbolFont = ReadTextFontData(subElement);
						break;
					case "highlight":
						format.Highlight = ReadColor(subElement);
						break;
					case "rtl":
						// rtl, uFillTx and uLnTx are marker elements: their presence alone sets
						// the flag to true, and their content is not read.
						format.RightToLeft = true;
						break;
					case "noFill":
					case "solidFill":
					case "gradFill":
					case "blipFill":
					case "pattFill":
					case "grpFill":
						format.Fill = ReadFill(subElement);
						break;
					case "uFill":
						// uFill wraps a fill child, so it goes through ReadUnderlineFill. uLn is a
						// full line definition, so it reuses ReadOutline.
						format.UnderlineFill = ReadUnderlineFill(subElement);
						break;
					case "ln":
						format.Outline = ReadOutline(subElement);
						break;
					case "uLn":
						format.UnderlineStroke = ReadOutline(subElement);
						break;
					case "uFillTx":
						format.UnderlineFillFollowText = true;
						break;
					case "uLnTx":
						format.UnderlineStrokeFollowText = true;
						break;
					default:
						fragment[subElement.Name] = subElement.Xml;
						break;
				}
			}

			if (preserveUnsupportedFeatures)
				format.Tag = fragment;

			return format;
		}

		#endregion

		#region Shape

		#region Shape properties

		public static ShapeType ToShapeType(string value)
		{
			// ShapeType.Custom is passed to the deserializer as the fallback for values it does
			// not recognise.
			return XEnumSerializer.Deserialize(value, ShapeType.Custom);
		}

		/// <summary>
		/// Only gd children are read, and a guide with no name or an empty name is skipped.
		/// Dictionary.Add throws ArgumentException when a name repeats.
		/// </summary>
		public static IDictionary<string, double> ReadShapeAdjustValues(XElement avLst)
		{
			var  dict = new Dictionary<string, double>();

			foreach (var element in avLst.Elements)
			{
				if (element.Name == "gd")
				{
					string name;
					string formula;
                    ReadShapeGuide(element, out name, out formula);

					if (!string.IsNullOrEmpty(name))
					{
                        // A formula that is not a plain "val N" constant is stored as NaN, not
                        // left out, so the name stays in the dictionary.
                        dict.Add(name, ParseAdjustValueFormula(formula));
					}
				}
			}

			return dict;
		}

		private static void ReadShapeGuide(XElement gd, out string name, out string formula)
		{
			name = gd["name"];
			formula = gd["fmla"];
		}

		/// <summary>
		/// Only constant guides are understood. For "val 50000", Substring(3) gives " 50000", which
		/// NumberStyles.Float parses to 50000 because it allows leading white space. A formula of
		/// just "val", or any formula with another operator, gives NaN.
		/// </summary>
		private static double ParseAdjustValueFormula(string formula)
		{
			if (formula == null)
				return Double.NaN;

			if (!formula.StartsWith("val", StringComparison.Ordinal))
				return Double.NaN;

			double value;
			if (!double.TryParse(formula.Substring(3), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				return Double.NaN;

			return value;
		}

		#endregion

		#region Text box properties

		/// <summary>
		/// format may be null. It is created on the first recognised attribute or autofit child, so
		/// the result stays null when the input was null and nothing was recognised. If an existing
		/// format is passed in, only the attributes present overwrite its values.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Big part of the functionality.")]
		public static TextBoxFormatData ReadBodyProperties(XElement bodyPr, TextBoxFormatData format)
		{
			foreach (var pair in bodyPr.Attributes)
			{
				switch (pair.Key)
				{
					case "anchor":
                        (format ?? (format = new TextBoxFormatData())).Anchor = XEnumSerializer.Deserialize<VerticalAlignment>(pair.Value);
						break;
					case "anchorCtr":
                        (format ?? (format = new TextBoxFormatData())).AnchorCenter = ValueConvert.Parse<bool>(pair.Value);
						break;
					case "vert":
                        (format ?? (format = new TextBoxFormatData())).VerticalText = XEnumSerializer.Deserialize<TextDirection>(pair.Value);
						break;
					case "lIns":
                        (format ?? (format = new TextBoxFormatData())).InsetLeft = DrawingConvert.FromCoordinate(pair.Value);
						break;
					case "tIns":
                        (format ?? (format = new TextBoxFormatData())).InsetTop = DrawingConvert.FromCoordinate(pair.Value);
						break;
					case "rIns":
                        (format ?? (format = new TextBoxFormatData())).InsetRight = DrawingConvert.FromCoordinate(pair.Value);
						break;
					case "bIns":
                        (format ?? (format = new TextBoxFormatData())).InsetBottom = DrawingConvert.FromCoordinate(pair.Value);
						break;
					case "wrap":
                        (format ?? (format = new TextBoxFormatData())).Wrap = pair.Value == "square";
						break;
					case "numCol":
                        (format ?? (format = new TextBoxFormatData())).ColumnNumber = ValueConvert.Parse<int>(pair.Value);
						break;
					case "spcCol":
                        (format ?? (format = new TextBoxFormatData())).ColumnSpacing = DrawingConvert.FromCoordinate(pair.Value);
						break;
					case "rot":
                        (format ?? (format = new TextBoxFormatData())).Rotation = ValueConvert.Parse<int>(pair.Value);
						break;
					case "spcFirstLastPara":
                        (format ?? (format = new TextBoxFormatData())).ParagraphSpacing = ValueConvert.Parse<bool>(pair.Value);
						break;
					case "vertOverflow":
                        (format ?? (format = new TextBoxFormatData())).VerticalOverflow = XEnumSerializer.Deserialize<TextOverflow>(pair.Value);
						break;
					case "horzOverflow":
                        (format ?? (format = new TextBoxFormatData())).HorizontalOverflow = XEnumSerializer.Deserialize<TextOverflow>(pair.Value);
						break;
					case "rtlCol":
                        (format ?? (format = new TextBoxFormatData())).ColumnRightToLeft = ValueConvert.Parse<bool>(pair.Value);
						break;
					case "fromWordArt":
                        (format ?? (format = new TextBoxFormatData())).FromWordArt = ValueConvert.Parse<bool>(pair.Value);
						break;
					case "forceAA":
                        (format ?? (format = new TextBoxFormatData())).ForceAntiAlias = ValueConvert.Parse<bool>(pair.Value);
						break;
					case "upright":
                        (format ?? (format = new TextBoxFormatData())).Upright = ValueConvert.Parse<bool>(pair.Value);
						break;
					case "compatLnSpc":
                        (format ?? (format = new TextBoxFormatData())).CompatibleLineSpacing = ValueConvert.Parse<bool>(pair.Value);
						break;
				}
			}

			foreach (var element in bodyPr.Elements)
			{
				switch (element.Name)
				{
					case "noAutofit":
						(format ?? (format = new TextBoxFormatData())).AutoFit = GemBox.Spreadsheet.Drawing.TextAutoFit.None;
						break;
					case "normAutofit":
						(format ?? (format = new TextBoxFormatData())).AutoFit = GemBox.Spreadsheet.Drawing.TextAutoFit.ShrinkTextOnOverflow;
						// This runs after the line above has set format, so the helper never
						// receives null, even when format started out null.
						ReadNormalAutoFit(element, format);
						break;
					case "spAutoFit":
						(format ?? (format = new TextBoxFormatData())).AutoFit = GemBox.Spreadsheet.Drawing.TextAutoFit.ResizeShapeToFitText;
						break;
					default:
						break;
				}
			}

			return format;
		}

		private static void ReadNormalAutoFit(XElement normAutofit, TextBoxFormatData format)
		{
			foreach (var pair in normAutofit.Attributes)
			{
				switch (pair.Key)
				{
					case "fontScale":
						format.NormalAutoFitFontScale = DrawingConvert.FromPercentage(pair.Value);
						break;
					case "lnSpcReduction":
						format.NormalAutoFitLineSpaceReduction = DrawingConvert.FromPercentage(pair.Value);
						break;
				}
			}
		}

		#endregion

		#region Text list style properties

		/// <summary>
		/// Stores defPPr at index 0 and each lvlNpPr at index N. Slot values may be null, because
		/// ReadTextParagraphProperties returns null when nothing in the element is recognised.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Big part of the functionality.")]
		public static FreezableCollection<TextParagraphFormatData> ReadTextListStyles(XElement style, bool preserveUnsupportedFeatures, OpenXmlPartReader partReader)
		{
			var formats = new FreezableCollection<TextParagraphFormatData>();
			var count = 0;

			foreach (var element in style.Elements)
			{
				switch (element.Name)
				{
					case "defPPr":
						formats.Set(0, ReadTextParagraphProperties(element, preserveUnsupportedFeatures, partReader));
						count++;
						break;
					case "extLst":
						break;
					case "lvl1pPr":
					case "lvl2pPr":
					case "lvl3pPr":
					case "lvl4pPr":
					case "lvl5pPr":
					case "lvl6pPr":
					case "lvl7pPr":
					case "lvl8pPr":
					case "lvl9pPr":
						// The level digit sits at index 3 of the name. For "lvl3pPr", '3' - '0'
						// gives 3, and "lvl9pPr" gives 9.
						formats.Set(element.Name[3] - '0', ReadTextParagraphProperties(element, preserveUnsupportedFeatures, partReader));
						count++;
						break;
				}
			}

			// count counts the level elements read, including those whose properties came back
			// null. With none, the shared frozen empty collection is returned.
			return (count > 0) ? formats : FreezableCollection<TextParagraphFormatData>.EmptyFrozen;
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Big part of the functionality.")]
		public static TextParagraphFormatData ReadTextParagraphProperties(XElement pPr, bool preserveUnsupportedFeatures, OpenXmlPartReader partReader)
		{
			// Starts as null and is created only when a recognised attribute or child appears. An
			// empty pPr therefore gives null, not an empty format.
			TextParagraphFormatData format = null;

			foreach (var pair in pPr.Attributes)
			{
				switch (pair.Key)
				{
					case "algn":
                        (format ?? (format = new TextParagraphFormatData())).Alignment = XEnumSerializer.Deserialize<HorizontalAlignment>(pair.Value);
						break;
					case "marL":
                        (format ?? (format = new TextParagraphFormatData())).LeftMargin = DrawingConvert.FromCoordinate(pair.Value);
						break;
					case "marR":
                        (format ?? (format = new TextParagraphFormatData())).RightMargin = DrawingConvert.FromCoordinate(pair.Value);
						break;
					case "indent":
                        (format ?? (format = new TextParagraphFormatData())).Indent = DrawingConvert.FromCoordinate(pair.Value);
						break;
					case "defTabSz":
                        (format ?? (format = new TextParagraphFormatData())).DefaultTabSize = DrawingConvert.FromCoordinate(pair.Value);
						break;
					case "lvl":
                        (format ?? (format = new TextParagraphFormatData())).Level = ValueConvert.Parse<int>(pair.Value);
						break;
					case "rtl":
                        (format ?? (format = new TextParagraphFormatData())).RightToLeft = ValueConvert.Parse<bool>(pair.Value);
						break;
				}
			}

			foreach (var element in pPr.Elements)
			{
				switch (element.Name)
				{
					case "spcBef":
                        (format ?? (format = new TextParagraphFormatData())).SpaceBefore = ReadTextSpacing(element);
						break;
					case "spcAft":
                        (format ?? (format = new TextParagraphFormatData())).SpaceAfter = ReadTextSpacing(element);
						break;
					case "lnSpc":
                        (format ?? (format = new TextParagraphFormatData())).LineSpacing = ReadTextSpacing(element);
						break;
					case "buNone":
                        (format ?? (format = new TextParagraphFormatData())).BulletType = GemBox.Spreadsheet.Drawing.ListType.None;
						break;
					case "buChar":
						// The ?? expression creates the format before the helper runs, so the
						// helpers can assume a non-null format. Even a buChar with no char
						// attribute creates it.
						ReadCharacterBullet(element, format ?? (format = new TextParagraphFormatData()));
						break;
					case "buBlip":
						ReadPictureBullet(element, format ?? (format = new TextParagraphFormatData()), partReader);
						break;
					case "buAutoNum":
						ReadAutoNumberedBullet(element, format ?? (format = new TextParagraphFormatData()));
						break;
					case "buClrTx":
                        (format ?? (format = new TextParagraphFormatData())).BulletColorFollowText = true;
						break;
					case "buSzTx":
                        (format ?? (format = new TextParagraphFormatData())).BulletSizeFollowText = true;
						break;
					case "buFontTx":
                        (format ?? (format = new TextParagraphFormatData())).BulletFontFollowText = true;
						break;
					case "buSzPct":
                        (format ?? (format = new TextParagraphFormatData())).BulletRelativeSize = ReadPercentageValue(element);
						break;
					case "buSzPts":
                        (format ?? (format = new TextParagraphFormatData())).SetBulletAbsoluteSize(ReadPointsValue(element));
						break;
					case "buFont":
                        (format ?? (format = new TextParagraphFormatData())).BulletFont = ReadTextFontData(element);
						break;
					case "buClr":
                        (format ?? (format = new TextParagraphFormatData())).BulletColor = ReadColor(element);
						break;
					case "tabLst":
                        (format ?? (format = new TextParagraphFormatData())).TabList = ReadTabList(element);
						break;
					case "defRPr":
                        (format ?? (format = new TextParagraphFormatData())).DefaultTextRun = ReadTextFormat(element, preserveUnsupportedFeatures);
						break;
				}
			}

			return format;
		}

		/// <summary>
		/// Only tab children are read. An empty list is replaced by the shared frozen empty
		/// collection.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Big part of the functionality.")]
		private static ValueTypeCollection<TabStop> ReadTabList(XElement tabLst)
		{
			var tabs = new ValueTypeCollection<TabStop>();

			foreach (var element in tabLst.Elements)
			{
				if (element.Name == "tab")
					tabs.Add(ReadTabStop(element));
			}

			if (tabs.Count == 0)
				tabs = ValueTypeCollection<TabStop>.EmptyFrozen;

			return tabs;
		}

		private static TabStop ReadTabStop(XElement tab)
		{
			// A tab with a missing pos sits at 0, and a missing algn gives left alignment.
			Length pos = 0;
			TabStopAlignment align = TabStopAlignment.Left;

			foreach (var pair in tab.Attributes)
			{
				switch (pair.Key)
				{
					case "pos":
						pos = DrawingConvert.FromCoordinate(pair.Value);
						break;
					case "algn":
						align = XEnumSerializer.Deserialize<TabStopAlignment>(pair.Value);
						break;
				}
			}

			return new TabStop(pos, align);
		}

		/// <summary>
		/// Only the blip child is read. BulletPicture may be null when ReadBlip cannot resolve
		/// either relationship.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Big part of the functionality.")]
		private static void ReadPictureBullet(XElement buBlip, TextParagraphFormatData format, OpenXmlPartReader partReader)
		{
			foreach (var element in buBlip.Elements)
			{
				switch (element.Name)
				{
					case "blip":
						format.BulletPicture = ReadBlip(element, partReader);
						break;
				}
			}
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Big part of the functionality.")]
		private static PictureContent ReadBlip(XElement blip, OpenXmlPartReader partReader)
		{
			// The blip may reference an embedded part, an external link, or both. Both lookups are
			// checked for null below.
			var embedRel = partReader.Relationships[blip["embed"]];
			var linkRel = partReader.Relationships[blip["link"]];

			if (embedRel == null && linkRel == null)
				return null;

			ExcelPictureFormat? pictureFormat = null;
			MemoryStream stream = null;
			string path = null;

			// An embedded picture is loaded only when its relationship is internal. The package
			// context also reports the picture format that it detects.
			if (embedRel != null && !embedRel.IsTargetModeExternal)
			{
				ExcelPictureFormat format;
				stream = partReader.PackageContext.GetPictureStream(partReader.PartPath, embedRel, out format);
                pictureFormat = format;
			}

			// A link is used only when its relationship is external. Its path supplies the format
			// only when no embedded stream was loaded, so embedded data takes priority.
			if (linkRel != null && linkRel.IsTargetModeExternal)
			{
				path = OpenXmlConvert.ToPath(linkRel.Target);

				if (stream == null)
					pictureFormat = ReadContext.GetPictureFormat(path);
			}

			// cstate is optional. Without it, the enum's default compression level is used, which
			// is cast to PictureCompressionType below.
			var compressionLevel = (blip["cstate"] != null) ? XEnumSerializer.Deserialize<ImageCompressionLevel>(blip["cstate"]) : default(ImageCompressionLevel);
			// The content type is null when no format is known. Content is then created from the
			// path alone.
			var imageContent = new GemBox.Spreadsheet.Drawing.Content(pictureFormat.HasValue ?
				ContentTypeConverter.GetContentType<PictureContentType>(ToPictureContentType(pictureFormat.Value)) : null, path);

			if (stream != null)
				imageContent.Write(stream);

			var pictureContent = new PictureContent(imageContent, (PictureCompressionType)compressionLevel);

			// This checks the package context's preserve flag, not a parameter. Each blip child is
			// kept under a "blip/" prefix in the fragment.
			if (partReader.PackageContext.PreserveUnsupportedFeatures)
			{
				var fragment = new PreservedOpenXmlFragment();

				foreach (var subElement in blip.Elements)
					fragment["blip/" + subElement.Name] = subElement.Xml;

				pictureContent.Tag = fragment;
			}

			return pictureContent;
		}

		/// <summary>
		/// Only JPEG, PNG, TIFF and GIF have a matching content type. Every other format maps to
		/// Unknown.
		/// </summary>
		private static PictureContentType ToPictureContentType(ExcelPictureFormat pictureFormat)
		{
			switch (pictureFormat)
			{
				case ExcelPictureFormat.Jpeg:
					return PictureContentType.Jpeg;
				case ExcelPictureFormat.Png:
					return PictureContentType.Png;
				case ExcelPictureFormat.Tiff:
					return PictureContentType.Tiff;
				case ExcelPictureFormat.Gif:
					return PictureContentType.Gif;
				default:
					return PictureContentType.Unknown;
			}
		}

		private static void ReadCharacterBullet(XElement buChar, TextParagraphFormatData format)
		{
			foreach (var pair in buChar.Attributes)
			{
				// The bullet character is kept as the raw attribute string. A buChar without char
				// leaves BulletCharacter unchanged.
				if (pair.Key == "char")
					format.BulletCharacter = pair.Value;
			}
		}

		private static void ReadAutoNumberedBullet(XElement buAutoNum, TextParagraphFormatData format)
		{
			foreach (var pair in buAutoNum.Attributes)
			{
				switch (pair.Key)
				{
					// startAt and type are both optional, and a missing one leaves its property at
					// the format's existing value.
					case "startAt":
						format.BulletNumberStartAt = ValueConvert.Parse<int>(pair.Value);
						break;
					case "type":
						format.BulletNumberType = XEnumSerializer.Deserialize<ListNumberType>(pair.Value);
						break;
				}
			}
		}

		private static TextSpacing ReadTextSpacing(XElement spc)
		{
			// Without a spcPct or spcPts child the result is TextSpacing.None. If both appear, the
			// later one wins.
			var spacing = TextSpacing.None;

			foreach (var element in spc.Elements)
			{
				switch (element.Name)
				{
					case "spcPct":
						spacing = TextSpacing.Multiple(ReadPercentageValue(element));
						break;
					case "spcPts":
						spacing = TextSpacing.Exactly(ReadPointsValue(element));
						break;
				}
			}

			return spacing;
		}

		private static Length ReadPointsValue(XElement node)
		{
			// A missing val gives 0. The value is in hundredths of a point, like sz in
			// ReadTextFormat.
			Length length = 0;

			foreach (var pair in node.Attributes)
			{
				if (pair.Key == "val")
					length = DrawingConvert.FromPointIncrementOf100(ValueConvert.Parse<int>(pair.Value));
			}

			return length;
		}

		private static double ReadPercentageValue(XElement node)
		{
			// A missing val gives 0. The value is converted by FromPercentage like the other
			// percentage attributes.
			double value = 0d;

			foreach (var pair in node.Attributes)
			{
				if (pair.Key == "val")
					value = DrawingConvert.FromPercentage(pair.Value);
			}

			return value;
		}

		#endregion

		#region Shape style properties

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Big part of the functionality.")]
		public static ShapeStyle ReadShapeStyle(XElement style)
		{
			// Any reference missing from the style element stays null and is passed as null to the
			// ShapeStyle constructor.
			ShapeStyleFormat fillReference = null, lineReference = null, effectReference = null;
			ShapeStyleFont fontReference = null;

			foreach (var element in style.Elements)
			{
				switch (element.Name)
				{
					case "lnRef":
						lineReference = ReadFormatReference(element);
						break;
					case "fillRef":
						fillReference = ReadFormatReference(element);
						break;
					case "effectRef":
						effectReference = ReadFormatReference(element);
						break;
					case "fontRef":
						fontReference = ReadFontReference(element);
						break;
				}
			}

			return new ShapeStyle(fillReference, lineReference, effectReference, fontReference);
		}

		public static ShapeStyleFormat ReadFormatReference(XElement reference)
		{
			// idx is read as an integer index, and the optional color child of the reference is
			// read through ReadColor.
			return new ShapeStyleFormat(reference.AttributeAsInt("idx"), ReadColor(reference));
		}

		public static ShapeStyleFont ReadFontReference(XElement fontRef)
		{
			// Unlike the other references, a font reference's idx is an enum value rather than an
			// integer.
			return new ShapeStyleFont(XEnumSerializer.Deserialize<ShapeStyleFontReference>(fontRef["idx"]), ReadColor(fontRef));
		}
		#endregion

		#endregion
	}
}
