/*
 * Turns the drawing model's colors, fills, outlines, text-run, paragraph, body and shape-style
 * data into DrawingML markup through an XWriter. Most output uses the "a:" prefix, with "c:spPr"
 * and "xdr:style" as outer wrappers. Public entry points switch on a type tag (fill kind, color
 * kind, autofit mode, bullet kind) and hand off to private writers. Each writer opens its element,
 * adds attributes, recurses into nested colors, fills and outlines, and closes the element before
 * returning. Numbers pass through DrawingConvert and enums through XEnumSerializer before they are
 * written. Preserved raw XML fragments carried in Tag properties are spliced in at fixed points,
 * and picture bullets register image relationships through the supplied OpenXmlPartWriter.
 */
using GemBox.Caching;
using GemBox.DrawingML;
using GemBox.OpenXml;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.Drawing;
using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;


namespace GemBox.Spreadsheet.OpenXml.Drawing
{

    /// <summary>
    /// Keeps no state of its own: every member is static and writes straight into the XWriter it is
    /// given, so a caller must already have the parent element open before calling any of these
    /// writers.
    /// </summary>
    internal static class ShapeWriterUtility
    {

        /// <summary>
        /// Emits one child element per transform, in list order, inside whichever color element the
        /// caller has open; a null list writes nothing. Hue and HueOff are converted with ToAngle
        /// and every other valued transform with ToPercentage. A transform type the switch does not
        /// list is skipped without output.
        /// </summary>
        private static void WriteColorTransforms(XWriter writer, IList<ColorTransformData> transforms)
        {
            if (transforms != null)
            {
                foreach (ColorTransformData item in transforms)
                {
                    switch (item.TransformType)
                    {
                        case ColorTransformDataType.Tint:
                            writer.WriteElement("a:tint", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.Shade:
                            writer.WriteElement("a:shade", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.Comp:
                            // Complement, inverse and grayscale take no parameter, so Parameter is
                            // ignored and an empty element is written.
                            writer.WriteElement("a:comp");
                            break;
                        case ColorTransformDataType.Inv:
                            writer.WriteElement("a:inv");
                            break;
                        case ColorTransformDataType.Gray:
                            writer.WriteElement("a:gray");
                            break;
                        case ColorTransformDataType.Alpha:
                            writer.WriteElement("a:alpha", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.AlphaOff:
                            writer.WriteElement("a:alphaOff", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.AlphaMod:
                            writer.WriteElement("a:alphaMod", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.Hue:
                            // Hue and HueOff are angles and go through ToAngle, whereas HueMod
                            // below is a scale factor and stays a percentage.
                            writer.WriteElement("a:hue", "val", DrawingConvert.ToAngle(item.Parameter));
                            break;
                        case ColorTransformDataType.HueOff:
                            writer.WriteElement("a:hueOff", "val", DrawingConvert.ToAngle(item.Parameter));
                            break;
                        case ColorTransformDataType.HueMod:
                            writer.WriteElement("a:hueMod", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.Sat:
                            writer.WriteElement("a:sat", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.SatOff:
                            writer.WriteElement("a:satOff", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.SatMod:
                            writer.WriteElement("a:satMod", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.Lum:
                            writer.WriteElement("a:lum", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.LumOff:
                            writer.WriteElement("a:lumOff", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.LumMod:
                            writer.WriteElement("a:lumMod", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.Red:
                            writer.WriteElement("a:red", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.RedOff:
                            writer.WriteElement("a:redOff", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.RedMod:
                            writer.WriteElement("a:redMod", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.Green:
                            writer.WriteElement("a:green", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.GreenOff:
                            writer.WriteElement("a:greenOff", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.GreenMod:
                            writer.WriteElement("a:greenMod", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.Blue:
                            writer.WriteElement("a:blue", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.BlueOff:
                            writer.WriteElement("a:blueOff", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.BlueMod:
                            writer.WriteElement("a:blueMod", "val", DrawingConvert.ToPercentage(item.Parameter));
                            break;
                        case ColorTransformDataType.Gamma:
                            // Gamma and InvGamma also take no parameter, so Parameter is ignored.
                            writer.WriteElement("a:gamma");
                            break;
                        case ColorTransformDataType.InvGamma:
                            writer.WriteElement("a:invGamma");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The r, g and b components are each converted with ToPercentage; transforms follow as
        /// children inside the same element, after the attributes.
        /// </summary>
        private static void WriteRgbPercentageColor(XWriter writer, RgbPercentColorData color)
        {
            writer.WriteStartElement("a:scrgbClr");
            writer.WriteAttribute("r", DrawingConvert.ToPercentage(color.R));
            writer.WriteAttribute("g", DrawingConvert.ToPercentage(color.G));
            writer.WriteAttribute("b", DrawingConvert.ToPercentage(color.B));

            WriteColorTransforms(writer, color.Transforms);

            writer.WriteEndElement();
        }

        private static void WriteRgbHexColor(XWriter writer, RgbHexColorData color)
        {
            writer.WriteStartElement("a:srgbClr");
            string hex = DrawingConvert.ToHex(color.Value);
            // Only the last six characters are kept when ToHex returns more, e.g. an
            // eight-character result "80AABBCC" is written as "AABBCC"; a result of six characters
            // or fewer passes through unchanged.
            if (hex.Length > 6)
            {
                hex = hex.Substring(hex.Length - 6);
            }
            writer.WriteAttribute("val", hex);
            WriteColorTransforms(writer, color.Transforms);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Hue uses the angle conversion and sat and lum use the percentage conversion, the same
        /// choices the matching transforms make in WriteColorTransforms.
        /// </summary>
        private static void WriteHslColor(XWriter writer, HslColorData color)
        {
            writer.WriteStartElement("a:hslClr");
            writer.WriteAttribute("hue", DrawingConvert.ToAngle(color.Hue));
            writer.WriteAttribute("sat", DrawingConvert.ToPercentage(color.Sat));
            writer.WriteAttribute("lum", DrawingConvert.ToPercentage(color.Lum));
            WriteColorTransforms(writer, color.Transforms);
            writer.WriteEndElement();
        }

        private static void WriteSystemColor(XWriter writer, SystemColorData color)
        {
            writer.WriteStartElement("a:sysClr");
            writer.WriteAttribute("val", XEnumSerializer.Serialize(color.ColorName));
            // Unlike WriteRgbHexColor, the last-color hex is written exactly as ToHex returns it,
            // with no trimming to six characters.
            writer.WriteAttribute("lastClr", DrawingConvert.ToHex(color.LastColor));
            WriteColorTransforms(writer, color.Transforms);
            writer.WriteEndElement();
        }

        private static void WriteSchemeColor(XWriter writer, SchemeColorData color)
        {
            writer.WriteStartElement("a:schemeClr");
            // The scheme color name comes from XEnumSerializer, so the enum member must have a
            // serialized form for this to write a valid name.
            writer.WriteAttribute("val", XEnumSerializer.Serialize(color.ColorName));
            WriteColorTransforms(writer, color.Transforms);
            writer.WriteEndElement();
        }

        private static void WritePresetColor(XWriter writer, PresetColorData color)
        {
            writer.WriteStartElement("a:prstClr");
            // Preset colors are written like scheme colors: an enum name in val, followed by any
            // transforms.
            writer.WriteAttribute("val", XEnumSerializer.Serialize(color.ColorName));
            WriteColorTransforms(writer, color.Transforms);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Switches on ColorType and casts to the matching subclass, so a ColorData whose ColorType
        /// disagrees with its runtime type throws InvalidCastException. A null color gives a null
        /// ColorType, matches no case and writes nothing, which can leave a caller's wrapper such
        /// as a:solidFill, a:fgClr or a:buClr empty.
        /// </summary>
        private static void WriteColor(XWriter writer, ColorData color)
        {
            switch (color?.ColorType)
            {
                case ColorDataType.RgbPercent:
                    WriteRgbPercentageColor(writer, (RgbPercentColorData)color);
                    break;
                case ColorDataType.RgbHex:
                    WriteRgbHexColor(writer, (RgbHexColorData)color);
                    break;
                case ColorDataType.Hsl:
                    WriteHslColor(writer, (HslColorData)color);
                    break;
                case ColorDataType.System:
                    WriteSystemColor(writer, (SystemColorData)color);
                    break;
                case ColorDataType.Scheme:
                    WriteSchemeColor(writer, (SchemeColorData)color);
                    break;
                case ColorDataType.Preset:
                    WritePresetColor(writer, (PresetColorData)color);
                    break;
            }
        }

        /// <summary>
        /// A null rectangle writes nothing. A rectangle with every side zero still writes an empty
        /// element, because each zero side is left out individually; for example, a rectangle with
        /// only Top nonzero produces an element with just a "t" attribute.
        /// </summary>
        private static void WriteRelativeRectangle(
            XWriter writer,
            string elementName,
            RelativeRectangle? rectangle)
        {
            if (!rectangle.HasValue)
            {
                return;
            }

            RelativeRectangle rect = rectangle.Value;

            writer.WriteStartElement(elementName);
            // Zero counts as the absent value here, so only nonzero sides produce attributes.
            if (rect.Left != 0)
            {
                writer.WriteAttribute("l", DrawingConvert.ToPercentage(rect.Left));
            }

            if (rect.Top != 0)
            {
                writer.WriteAttribute("t", DrawingConvert.ToPercentage(rect.Top));
            }

            if (rect.Right != 0)
            {
                writer.WriteAttribute("r", DrawingConvert.ToPercentage(rect.Right));
            }

            if (rect.Bottom != 0)
            {
                writer.WriteAttribute("b", DrawingConvert.ToPercentage(rect.Bottom));
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// The a:solidFill wrapper is always written; if Color is null it stays empty, because
        /// WriteColor writes nothing for null.
        /// </summary>
        private static void WriteSolidFill(XWriter writer, SolidFillFormatData fill)
        {
            writer.WriteStartElement("a:solidFill");
            WriteColor(writer, fill.Color);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Inside a:gradFill the optional flip and rotWithShape attributes come first, then the
        /// children in a fixed order: the stop list, then the shading element (a:lin or a:path),
        /// then a:tileRect.
        /// </summary>
        private static void WriteGradientFill(XWriter writer, GradientFillFormatData fill)
        {
            writer.WriteStartElement("a:gradFill");

            if (fill.Flip != null)
            {
                writer.WriteAttribute("flip", XEnumSerializer.Serialize(fill.Flip.Value));
            }

            if (fill.RotateWithShape != null)
            {
                writer.WriteAttribute("rotWithShape", fill.RotateWithShape);
            }

            // Stops are written only when there are at least two. A null list, an empty list or a
            // single stop drops a:gsLst entirely, so a one-stop gradient produces no stop output
            // at all.
            if ((fill.Stops != null) && (fill.Stops.Count >= 2))
            {
                writer.WriteStartElement("a:gsLst");
                foreach (GradientStopData stop in fill.Stops)
                {
                    writer.WriteStartElement("a:gs");
                    writer.WriteAttribute("pos", DrawingConvert.ToPercentage(stop.Position));
                    WriteColor(writer, stop.Color);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            // When GradientType is null, neither a:lin nor a:path is written, but the tile
            // rectangle below can still appear.
            if (fill.GradientType != null)
            {
                switch (fill.GradientType)
                {
                    case GradientFillFormatDataType.Linear:
                        writer.WriteStartElement("a:lin");
                        // A linear gradient's angle goes through ToAngle, and the scaled flag is
                        // written as a plain bool; each is omitted when null.
                        if (fill.Angle != null)
                        {
                            writer.WriteAttribute("ang", DrawingConvert.ToAngle(fill.Angle.Value));
                        }

                        if (fill.Scaled != null)
                        {
                            writer.WriteAttribute("scaled", fill.Scaled.Value);
                        }

                        writer.WriteEndElement();
                        break;
                    // Every gradient type other than Linear becomes a:path, with the type itself
                    // serialized as the path attribute and the optional fill-to rectangle nested
                    // inside.
                    default:
                        writer.WriteStartElement("a:path");
                        if (fill.GradientType != null)
                        {
                            writer.WriteAttribute("path", XEnumSerializer.Serialize(fill.GradientType.Value));
                        }

                        WriteRelativeRectangle(writer, "a:fillToRect", fill.FillRectangle);
                        writer.WriteEndElement();
                        break;
                }
            }

            // The tile rectangle is written for every gradient kind, after the shading element,
            // and only when TileRectangle has a value.
            WriteRelativeRectangle(writer, "a:tileRect", fill.TileRectangle);
            writer.WriteEndElement();
        }

        /// <summary>
        /// A picture fill is carried as ready-made XML: a non-empty Xml string is copied into the
        /// output unchanged, with no element built around it. A null or empty string falls back to
        /// a:noFill, so the parent still receives a fill child.
        /// </summary>
        private static void WritePictureFill(XWriter writer, PictureFillFormatData fill)
        {
            if (!string.IsNullOrEmpty(fill.Xml))
            {
                writer.WriteRaw(fill.Xml);
            }
            else
            {
                writer.WriteElement("a:noFill");
            }
        }

        /// <summary>
        /// The preset pattern and both colors are each optional and are skipped when null, so
        /// a:pattFill may be written with no attributes or children. Colors are wrapped in a:fgClr
        /// and a:bgClr before WriteColor is called.
        /// </summary>
        private static void WritePatternFill(XWriter writer, PatternFillFormatData fill)
        {
            writer.WriteStartElement("a:pattFill");
            if (fill.PatternType != null)
            {
                writer.WriteAttribute("prst", XEnumSerializer.Serialize(fill.PatternType.Value));
            }

            if (fill.ForegroundColor != null)
            {
                writer.WriteStartElement("a:fgClr");
                WriteColor(writer, fill.ForegroundColor);
                writer.WriteEndElement();
            }

            if (fill.BackgroundColor != null)
            {
                writer.WriteStartElement("a:bgClr");
                WriteColor(writer, fill.BackgroundColor);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Size is read as one integer that packs two values: the width is the quotient and the
        /// length is the remainder of division by three. For example, a Size whose integer value is
        /// 7 writes w from ToLineEndSize(2) and len from ToLineEndSize(1).
        /// </summary>
        private static void WriteLineEndProperties(XWriter writer, string elementName, LineFormatDataArrow arrow)
        {
            writer.WriteStartElement(elementName);
            writer.WriteAttribute("type", XEnumSerializer.Serialize(arrow.ArrowType));
            writer.WriteAttribute("w", DrawingConvert.ToLineEndSize((int)arrow.Size / 3));
            writer.WriteAttribute("len", DrawingConvert.ToLineEndSize((int)arrow.Size % 3));
            writer.WriteEndElement();
        }

        /// <summary>
        /// With a null elementName, the charset, panose, pitchFamily and typeface attributes are
        /// added to whatever element is currently open instead of to a new one. Every caller in
        /// this file passes a name.
        /// </summary>
        private static void WriteTextFontData(XWriter writer, string elementName, TextFontData textFontData)
        {
            if (elementName != null)
            {
                writer.WriteStartElement(elementName);
            }

            writer.WriteAttribute("charset", textFontData.Charset);
            writer.WriteAttribute("panose", textFontData.Panose);
            writer.WriteAttribute("pitchFamily", textFontData.PitchFamily);
            writer.WriteAttribute("typeface", textFontData.Typeface);

            if (elementName != null)
            {
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Switches on FillDataType and casts to the matching subclass. A null fill or an unlisted
        /// type writes nothing, whereas None writes an explicit a:noFill and Group writes an empty
        /// a:grpFill.
        /// </summary>
        public static void WriteFill(XWriter writer, FillFormatData fill)
        {
            switch (fill?.FillDataType)
            {
                case FillFormatDataType.None:
                    writer.WriteElement("a:noFill");
                    break;
                case FillFormatDataType.Solid:
                    WriteSolidFill(writer, (SolidFillFormatData)fill);
                    break;
                case FillFormatDataType.Gradient:
                    WriteGradientFill(writer, (GradientFillFormatData)fill);
                    break;
                case FillFormatDataType.Picture:
                    WritePictureFill(writer, (PictureFillFormatData)fill);
                    break;
                case FillFormatDataType.Pattern:
                    WritePatternFill(writer, (PatternFillFormatData)fill);
                    break;
                case FillFormatDataType.Group:
                    writer.WriteElement("a:grpFill");
                    break;
            }
        }

        /// <summary>
        /// All attributes (width, cap, compound type, alignment) are written before the first child
        /// element. The children then follow in a fixed order: fill, dash, join, head end, tail
        /// end. Every optional part is skipped when null, but the outline element itself is always
        /// written.
        /// </summary>
        public static void WriteOutline(XWriter writer, string elementName, LineFormatData outline)
        {
            writer.WriteStartElement(elementName);
            writer.WriteAttribute<long>("w", outline.Width);

            if (outline.CapType != null)
            {
                writer.WriteAttribute("cap", XEnumSerializer.Serialize(outline.CapType.Value));
            }

            if (outline.CompoundType != null)
            {
                writer.WriteAttribute("cmpd", XEnumSerializer.Serialize(outline.CompoundType.Value));
            }

            if (outline.PenAlignment != null)
            {
                writer.WriteAttribute("algn", XEnumSerializer.Serialize(outline.PenAlignment.Value));
            }

            // Line fill.
            if (outline.Fill != null)
            {
                // The line fill is written with no wrapper of its own, directly inside the outline
                // element.
                WriteFill(writer, outline.Fill);
            }

            // Dash.
            if (outline.DashType != null)
            {
                // A custom dash becomes a:custDash with one a:ds per stop, and both lengths are
                // converted as percentages; with Dashes null, a:custDash is written empty. Any
                // other dash type is written as a preset name under a:prstDash.
                if (outline.DashType.Value == LineFormatDataDashType.Custom)
                {
                    writer.WriteStartElement("a:custDash");

                    if (outline.Dashes != null)
                    {
                        foreach (DashStop dash in outline.Dashes)
                        {
                            writer.WriteStartElement("a:ds");
                            // The dash attributes are written without a prefix.
                            writer.WriteAttribute("d", DrawingConvert.ToPercentage(dash.DashLength));
                            writer.WriteAttribute("sp", DrawingConvert.ToPercentage(dash.SpaceLength));
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteElement("a:prstDash", "val", XEnumSerializer.Serialize(outline.DashType.Value));
                }
            }

            // A join type other than Round, Bevel or Miter writes no join element. Miter adds its
            // optional limit, converted as a percentage.
            switch (outline.JoinType)
            {
                case LineFormatDataJoinType.Round:
                    writer.WriteElement("a:round");
                    break;
                case LineFormatDataJoinType.Bevel:
                    writer.WriteElement("a:bevel");
                    break;
                case LineFormatDataJoinType.Miter:
                    writer.WriteStartElement("a:miter");

                    if (outline.MiterJoinLimit != null)
                    {
                        writer.WriteAttribute("lim", DrawingConvert.ToPercentage(outline.MiterJoinLimit.Value));
                    }

                    writer.WriteEndElement();
                    break;
            }

            // BeginArrow maps to a:headEnd and EndArrow to a:tailEnd, and they are written in that
            // order, after the join.
            if (outline.BeginArrow != null)
            {
                WriteLineEndProperties(writer, "a:headEnd", outline.BeginArrow.Value);
            }

            if (outline.EndArrow != null)
            {
                WriteLineEndProperties(writer, "a:tailEnd", outline.EndArrow.Value);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Null data writes nothing, not even an empty c:spPr element.
        /// </summary>
        public static void WriteShapeFormat(XWriter writer, ShapeFormatData data)
        {
            if (data == null)
            {
                return;
            }

            writer.WriteStartElement("c:spPr");

            if (data.Fill != null)
            {
                WriteFill(writer, data.Fill);
            }

            if (data.Outline != null)
            {
                WriteOutline(writer, "a:ln", data.Outline);
            }

            // When the Tag holds a preserved fragment, the listed child names (geometry,
            // transform, effects and 3-D settings, none of which this writer generates) are passed
            // to its WriteRaw, so any kept content for them is emitted after the generated fill
            // and outline.
            PreservedOpenXmlFragment tag = data.Tag as PreservedOpenXmlFragment;
            if ((tag != null) && (tag != null))
            {
                tag.WriteRaw(writer, "custGeom", "effectDag", "effectLst", "prstGeom", "scene3d", "sp3d", "xfrm");
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes text run properties under elementName; null data writes nothing. The preserved
        /// fragment is captured before the element opens and consulted three times, so kept
        /// effects, hyperlinks and the extension list each land at their own position among the
        /// generated children: effects after the fill, hyperlinks after the fonts, and the
        /// extension list last.
        /// </summary>
        public static void WriteTextFormat(XWriter writer, string elementName, TextFormatData data)
        {
            if (data == null)
            {
                return;
            }

            PreservedOpenXmlFragment tag = data.Tag as PreservedOpenXmlFragment;

            writer.WriteStartElement(elementName);

            // Bold, italic and the other values passed straight to WriteAttribute are not
            // null-checked here, unlike Size, Underline and the other optional values that are
            // wrapped in checks.
            writer.WriteAttribute("b", data.Bold);
            writer.WriteAttribute("i", data.Italic);

            if (data.Size != null)
            {
                // Size, Spacing and Kerning are all converted with ToPointIncrementOf100, while
                // Baseline is converted as a percentage.
                writer.WriteAttribute("sz", DrawingConvert.ToPointIncrementOf100(data.Size.Value));
            }

            if (data.Underline != null)
            {
                writer.WriteAttribute("u", XEnumSerializer.Serialize(data.Underline.Value));
            }

            if (data.Strikethrough != null)
            {
                writer.WriteAttribute("strike", XEnumSerializer.Serialize(data.Strikethrough.Value));
            }

            if (data.Baseline != null)
            {
                writer.WriteAttribute("baseline", DrawingConvert.ToPercentage(data.Baseline.Value));
            }

            if (data.Capitalization != null)
            {
                writer.WriteAttribute("cap", XEnumSerializer.Serialize(data.Capitalization.Value));
            }            

            writer.WriteAttribute("normalizeH", data.NormalizeHeights);

            if (data.Spacing != null)
            {
                writer.WriteAttribute("spc", DrawingConvert.ToPointIncrementOf100(data.Spacing.Value));
            }

            if (data.Kerning != null)
            {
                writer.WriteAttribute("kern", DrawingConvert.ToPointIncrementOf100(data.Kerning.Value));
            }

            writer.WriteAttribute("altLang", data.AlternativeLanguage);
            writer.WriteAttribute("dirty", data.Dirty);
            writer.WriteAttribute("err", data.SpellingError);
            writer.WriteAttribute("kumimoji", data.Kumimoji);
            writer.WriteAttribute("lang", data.Language);
            writer.WriteAttribute("noProof", data.NoProofing);
            writer.WriteAttribute("smtClean", data.SmartTagClean);
            writer.WriteAttribute("smtId", data.SmartTagId);

            // Line.
            if (data.Outline != null)
            {
                // The run outline is written before the run fill, with the same "a:ln" name that
                // shape outlines use.
                WriteOutline(writer, "a:ln", data.Outline);
            }

            // Fill.
            if (data.Fill != null)
            {
                WriteFill(writer, data.Fill);
            }

            // Preserved effect elements follow the fill and come before the highlight.
            if (tag != null)
            {
                tag.WriteRaw(writer, "effectDag", "effectLst");
            }

            // Highlight fill.
            if (data.Highlight != null)
            {
                writer.WriteStartElement("a:highlight");
                WriteColor(writer, data.Highlight);
                writer.WriteEndElement();
            }

            // Underline stroke.
            if (data.UnderlineStrokeFollowText == true)
            {
                writer.WriteElement("a:uLnTx");
            }
            else if (data.UnderlineStroke != null)
            {
                WriteOutline(writer, "a:uLn", data.UnderlineStroke);
            }

            // Underline fill.
            if (data.UnderlineFillFollowText == true)
            {
                writer.WriteElement("a:uFillTx");
            }
            else if (data.UnderlineFill != null)
            {
                writer.WriteStartElement("a:uFill");
                WriteFill(writer, data.UnderlineFill);
                writer.WriteEndElement();
            }

            // Text font.
            if (data.LatinFont != null)
            {
                WriteTextFontData(writer, "a:latin", data.LatinFont.Value);
            }

            if (data.EastAsianFont != null)
            {
                WriteTextFontData(writer, "a:ea", data.EastAsianFont.Value);
            }

            if (data.ComplexScriptFont != null)
            {
                WriteTextFontData(writer, "a:cs", data.ComplexScriptFont.Value);
            }

            if (data.SymbolFont != null)
            {
                WriteTextFontData(writer, "a:sym", data.SymbolFont.Value);
            }

            if (tag != null)
            {
                // Preserved click and mouse-over hyperlinks are placed after the fonts and before
                // a:rtl.
                tag.WriteRaw(writer, "hlinkClick", "hlinkMouseOver");
            }

            
            // a:rtl is written only when RightToLeft is exactly true; false and null both write
            // nothing.
            if (data.RightToLeft == true)
            {
                writer.WriteElement("a:rtl");
            }

            if (tag != null)
            {
                // The preserved extension list is written last, just before the run element
                // closes.
                tag.WriteRaw(writer, "extLst");
            }

            writer.WriteEndElement();
        }

        public static string FromShapeType(ShapeType shapeType)
        {
            // Shape type names come from the same enum serializer used for every other enum value
            // in this file.
            return XEnumSerializer.Serialize(shapeType);
        }

        /// <summary>
        /// a:avLst is always written, even when the dictionary is empty or every value is NaN;
        /// adjustValues must not be null because it is enumerated directly. NaN values are skipped,
        /// and each remaining pair becomes an a:gd guide in enumeration order, e.g. key "adj" with
        /// 25000 gives name "adj" and fmla "val 25000".
        /// </summary>
        public static void WriteShapeAdjustValues(XWriter writer, IDictionary<string, double> adjustValues)
        {
            writer.WriteStartElement("a:avLst");
            foreach (KeyValuePair<string, double> item in adjustValues)
            {
                if (double.IsNaN(item.Value))
                {
                    continue;
                }

                WriteShapeGuide(writer, item.Key, FormatAdjustValueFormula(item.Value));
            }
            writer.WriteEndElement();
        }

        private static void WriteShapeGuide(XWriter writer, string name, string formula)
        {
            // Each guide is a name plus a formula string; this writer builds only constant "val"
            // formulas through FormatAdjustValueFormula.
            writer.WriteStartElement("a:gd");
            writer.WriteAttribute("name", name);
            writer.WriteAttribute("fmla", formula);
            writer.WriteEndElement();
        }

        private static string FormatAdjustValueFormula(double value)
        {
            // The invariant culture keeps the decimal separator a period, so 0.5 becomes "val 0.5"
            // even when the current culture would write 0,5.
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", "val", value);
        }

        /// <summary>
        /// a:bodyPr is always written, and a null format yields an empty element. Insets and column
        /// spacing go through ToCoordinate, and the autofit choice is the only child, written after
        /// all attributes.
        /// </summary>
        public static void WriteBodyProperties(XWriter writer, TextBoxFormatData format)
        {
            writer.WriteStartElement("a:bodyPr");

            if (format != null)
            {
                if (format.Anchor != null)
                {
                    writer.WriteAttribute("anchor", XEnumSerializer.Serialize(format.Anchor.Value));
                }

                // anchorCtr, numCol, rot and the other flags below are passed to WriteAttribute
                // without a null check, unlike the enum and inset values.
                writer.WriteAttribute("anchorCtr", format.AnchorCenter);

                if (format.VerticalText != null)
                {
                    writer.WriteAttribute("vert", XEnumSerializer.Serialize(format.VerticalText.Value));
                }

                if (format.InsetLeft != null)
                {
                    writer.WriteAttribute("lIns", DrawingConvert.ToCoordinate(format.InsetLeft.Value));
                }

                if (format.InsetTop != null)
                {
                    writer.WriteAttribute("tIns", DrawingConvert.ToCoordinate(format.InsetTop.Value));
                }

                if (format.InsetRight != null)
                {
                    writer.WriteAttribute("rIns", DrawingConvert.ToCoordinate(format.InsetRight.Value));
                }

                if (format.InsetBottom != null)
                {
                    writer.WriteAttribute("bIns", DrawingConvert.ToCoordinate(format.InsetBottom.Value));
                }

                if (format.Wrap != null)
                {
                    // A true Wrap is written as "square" and a false one as "none"; a null Wrap
                    // writes no attribute.
                    writer.WriteAttribute("wrap", format.Wrap.Value ? "square" :"none");
                }

                writer.WriteAttribute("numCol", format.ColumnNumber);

                if (format.ColumnSpacing != null)
                {
                    writer.WriteAttribute("spcCol", DrawingConvert.ToCoordinate(format.ColumnSpacing.Value));
                }

                writer.WriteAttribute("rot", format.Rotation);
                writer.WriteAttribute("spcFirstLastPara", format.ParagraphSpacing);

                if (format.VerticalOverflow != null)
                {
                    writer.WriteAttribute("vertOverflow", XEnumSerializer.Serialize(format.VerticalOverflow.Value));
                }

                if (format.HorizontalOverflow != null)
                {
                    writer.WriteAttribute("horzOverflow", XEnumSerializer.Serialize(format.HorizontalOverflow.Value));
                }

                writer.WriteAttribute("rtlCol", format.ColumnRightToLeft);
                writer.WriteAttribute("fromWordArt", format.FromWordArt);
                writer.WriteAttribute("forceAA", format.ForceAntiAlias);
                writer.WriteAttribute("upright", format.Upright);
                writer.WriteAttribute("compatLnSpc", format.CompatibleLineSpacing);

                // None writes a:noAutofit, ShrinkTextOnOverflow writes a:normAutofit with an
                // optional font scale and line-spacing reduction (both percentages), and
                // ResizeShapeToFitText writes a:spAutoFit; any other value writes no child.
                if (format.AutoFit != null)
                {
                    switch (format.AutoFit)
                    {
                        case TextAutoFit.None:
                            writer.WriteElement("a:noAutofit");
                            break;
                        case TextAutoFit.ShrinkTextOnOverflow:
                            writer.WriteStartElement("a:normAutofit");
                            if (format.NormalAutoFitFontScale != null)
                            {
                                writer.WriteAttribute("fontScale", DrawingConvert.ToPercentage(format.NormalAutoFitFontScale.Value));
                            }

                            if (format.NormalAutoFitLineSpaceReduction != null)
                            {
                                writer.WriteAttribute("lnSpcReduction", DrawingConvert.ToPercentage(format.NormalAutoFitLineSpaceReduction.Value));
                            }

                            writer.WriteEndElement();
                            break;
                        case TextAutoFit.ResizeShapeToFitText:
                            writer.WriteElement("a:spAutoFit");
                            break;
                    }
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// A null list writes nothing, and an empty list writes an empty wrapper. Index 0 becomes
        /// a:defPPr and each later index i becomes a:lvl{i}pPr, so a three-item list yields
        /// a:defPPr, a:lvl1pPr and a:lvl2pPr. A null entry writes nothing for its slot, because
        /// WriteTextParagraphProperties returns early on null.
        /// </summary>
        public static void WriteTextListStyles(XWriter writer, FreezableCollection<TextParagraphFormatData> list, OpenXmlPartWriter partWriter, string name)
        {
            if (list == null)
            {
                return;
            }

            writer.WriteStartElement(name);

            if (list.Count > 0)
            {
                WriteTextParagraphProperties(writer, list[0], partWriter, "a:defPPr");
                for (int i = 1; i < list.Count; i++)
                {
                    // The element name is built with the same "a:" prefix that "a:defPPr" carries.
                    WriteTextParagraphProperties(writer, list[i], partWriter, "a:lvl" + i + "pPr");
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// A null format writes nothing; otherwise the element is named by name, or a:pPr when none
        /// is given. Attributes come first, then children in a fixed order: line and paragraph
        /// spacing, bullet color, size and font, bullet type, tab list, and default run properties.
        /// </summary>
        public static void WriteTextParagraphProperties(XWriter writer, TextParagraphFormatData format, OpenXmlPartWriter partWriter, string name = null)
        {
            if (format == null)
            {
                return;
            }

            writer.WriteStartElement(name ?? "a:pPr");

            if (format.Alignment != null)
            {
                writer.WriteAttribute("algn", XEnumSerializer.Serialize(format.Alignment.Value));
            }

            if (format.LeftMargin != null)
            {
                writer.WriteAttribute("marL", DrawingConvert.ToCoordinate(format.LeftMargin.Value));
            }

            if (format.RightMargin != null)
            {
                writer.WriteAttribute("marR", DrawingConvert.ToCoordinate(format.RightMargin.Value));
            }

            if (format.Indent != null)
            {
                writer.WriteAttribute("indent", DrawingConvert.ToCoordinate(format.Indent.Value));
            }

            if (format.DefaultTabSize != null)
            {
                writer.WriteAttribute("defTabSz", DrawingConvert.ToCoordinate(format.DefaultTabSize.Value));
            }

            // Level is written without a null check, unlike the margin and indent values above it,
            // which are converted with ToCoordinate.
            writer.WriteAttribute("lvl", format.Level);

            if (format.RightToLeft != null)
            {
                writer.WriteAttribute("rtl", format.RightToLeft);
            }

            // Line spacing, space before and space after each share WriteTextSpacing and differ
            // only in the wrapper name.
            if (format.LineSpacing != null)
            {
                WriteTextSpacing(writer, "a:lnSpc", format.LineSpacing.Value);
            }

            if (format.SpaceBefore != null)
            {
                WriteTextSpacing(writer, "a:spcBef", format.SpaceBefore.Value);
            }

            if (format.SpaceAfter != null)
            {
                WriteTextSpacing(writer, "a:spcAft", format.SpaceAfter.Value);
            }

            // For bullet color, size and font, a follow-text flag that is exactly true writes the
            // matching "Tx" element and suppresses the explicit value, even when that value is
            // set.
            if (format.BulletColorFollowText == true)
            {
                writer.WriteElement("a:buClrTx");
            }
            else if (format.BulletColor != null)
            {
                writer.WriteStartElement("a:buClr");
                WriteColor(writer, format.BulletColor);
                writer.WriteEndElement();
            }

            if (format.BulletSizeFollowText == true)
            {
                writer.WriteElement("a:buSzTx");
            }
            else if (format.BulletSizePoint != null)
            {
                // When BulletSizePoint is true, the absolute size from GetBulletAbsoluteSize is
                // cast to long and written in hundredths of a point, and nothing is written if it
                // returns null. When it is false, the relative size is written as a percentage if
                // present.
                if (format.BulletSizePoint.Value)
                {
                    Length? bulletAbsoluteSize = format.GetBulletAbsoluteSize();
                    if (bulletAbsoluteSize != null)
                    {
                        writer.WriteStartElement("a:buSzPts");
                        writer.WriteAttribute("val", DrawingConvert.ToPointIncrementOf100((long)bulletAbsoluteSize));
                        writer.WriteEndElement();
                    }
                }
                else if (format.BulletRelativeSize != null)
                {
                    writer.WriteStartElement("a:buSzPct");
                    writer.WriteAttribute("val", DrawingConvert.ToPercentage(format.BulletRelativeSize.Value));
                    writer.WriteEndElement();
                }
            }

            if (format.BulletFontFollowText == true)
            {
                writer.WriteElement("a:buFontTx");
            }
            else if (format.BulletFont != null)
            {
                WriteTextFontData(writer, "a:buFont", format.BulletFont.Value);
            }

            // A bullet type other than the four listed writes no bullet element.
            switch (format.BulletType)
            {
                case ListType.None:
                    writer.WriteElement("a:buNone");
                    break;
                case ListType.Bullet:
                    writer.WriteStartElement("a:buChar");
                    writer.WriteAttribute("char", format.BulletCharacter);
                    writer.WriteEndElement();
                    break;
                // A picture bullet needs a part writer to register its image relationship; with a
                // null partWriter the bullet is dropped entirely. A null BulletPicture still
                // writes an empty a:buBlip, because WriteBlip returns before adding anything.
                case ListType.Picture:
                    if (partWriter != null)
                    {
                        writer.WriteStartElement("a:buBlip");
                        WriteBlip(writer, format.BulletPicture, partWriter);
                        writer.WriteEndElement();
                    }
                    break;
                case ListType.Number:
                    writer.WriteStartElement("a:buAutoNum");
                    // startAt is always passed, while the numbering scheme is added only when
                    // BulletNumberType is set.
                    writer.WriteAttribute("startAt", format.BulletNumberStartAt);

                    if (format.BulletNumberType != null)
                    {
                        writer.WriteAttribute("type", XEnumSerializer.Serialize(format.BulletNumberType.Value));
                    }
                    writer.WriteEndElement();
                    break;
            }

            // Each tab stop's position is converted with ToCoordinate and its alignment is
            // serialized; a non-null but empty TabList still writes an empty a:tabLst.
            if (format.TabList != null)
            {
                writer.WriteStartElement("a:tabLst");
                foreach (TabStop tabStop in format.TabList)
                {
                    writer.WriteStartElement("a:tab");
                    writer.WriteAttribute("pos", DrawingConvert.ToCoordinate(tabStop.Position));
                    writer.WriteAttribute("algn", XEnumSerializer.Serialize(tabStop.Alignment));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            if (format.DefaultTextRun != null)
            {
                // Default run properties reuse the run writer under a:defRPr, so the same
                // preserved-fragment and follow-text rules apply to them.
                WriteTextFormat(writer, "a:defRPr", format.DefaultTextRun);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// The r namespace is declared on a:blip itself, so r:link and r:embed resolve here
        /// whatever the ancestors declare. External content is written as a link relationship to
        /// the converted path. Embedded content is resolved by the package context to an image part
        /// path relative to the current part, and the relationship id returned by GetOrAdd is
        /// written as r:embed.
        /// </summary>
        private static void WriteBlip(XWriter writer, PictureContent pictureContent, OpenXmlPartWriter partWriter)
        {
            if (pictureContent == null)
            {
                return;
            }

            writer.WriteStartElement("a:blip");
            writer.WriteAttribute("xmlns:r", OpenXmlTransitionalPartTypes.RelationshipsOffice.RootNamespace);

            // Content must be non-null here, because IsExternal is read from it without a check.
            Content content = pictureContent.Content;
            if (content.IsExternal)
            {
                writer.WriteAttribute("r:link", partWriter.Relationships.GetOrAdd(
                    OpenXmlTransitionalPartTypes.Image.SourceRelationship,
                    OpenXmlConvert.FromPath(content.Link), true));
            }
            else
            {
                // The embedded bytes are wrapped in a MemoryStream together with the picture's
                // data format, so the package context can work with them as an image source.
                var imageSource = new ImageSource(new MemoryStream(content.Data), pictureContent.ImageDataFormat);
                var imageRelativePath = partWriter.PackageContext.GetRelativeImagePartPath(partWriter.PartPath, imageSource);

                writer.WriteAttribute("r:embed", partWriter.Relationships.GetOrAdd(
                    OpenXmlTransitionalPartTypes.Image.SourceRelationship, imageRelativePath));
            }

            // The compression value is cast from TextPictureCompressionType to
            // ImageCompressionLevel by its numeric value, so the two enums must keep matching
            // numbers. None writes no cstate attribute.
            if (pictureContent.CompressionType != TextPictureCompressionType.None)
            {
                writer.WriteAttribute("cstate", XEnumSerializer.Serialize((ImageCompressionLevel)pictureContent.CompressionType));
            }

            // Preserved fragment entries whose keys start with "blip/" are written raw as children
            // of a:blip, after its attributes.
            var fragment = pictureContent.Tag as PreservedOpenXmlFragment;
            if (fragment != null)
            {
                foreach (var kvPair in fragment.GetWithPrefix("blip/"))
                {
                    writer.WriteRaw(kvPair.Value);
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// The wrapper named by the caller holds exactly one child: a:spcPct with the percent when
        /// IsPercent is true, otherwise a:spcPts with Value cast to long and converted to
        /// hundredths of a point.
        /// </summary>
        private static void WriteTextSpacing(XWriter writer, string name, TextSpacing textSpacing)
        {
            writer.WriteStartElement(name);
            if (textSpacing.IsPercent)
            {
                writer.WriteStartElement("a:spcPct");
                writer.WriteAttribute("val", DrawingConvert.ToPercentage(textSpacing.Percent));
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement("a:spcPts");
                writer.WriteAttribute("val", DrawingConvert.ToPointIncrementOf100((long)textSpacing.Value));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        // Style.
        public static void WriteShapeStyle(XWriter writer, ShapeStyle style)
        {
            // The four style references are written in the fixed order line, fill, effect, font,
            // inside xdr:style; style must not be null, because its members are read without a
            // check.
            writer.WriteStartElement("xdr:style");
            WriteFormatReference(writer, style.Outline, "a:lnRef");
            WriteFormatReference(writer, style.Fill, "a:fillRef");
            WriteFormatReference(writer, style.Effect, "a:effectRef");
            WriteFontReference(writer, style.Font);
            writer.WriteEndElement();
        }

        /// <summary>
        /// idx is written first and the optional color follows as a child; a null ColorData leaves
        /// the reference with only its idx.
        /// </summary>
        public static void WriteFormatReference(XWriter writer, ShapeStyleFormat reference, string elementName)
        {
            writer.WriteStartElement(elementName);
            writer.WriteAttribute("idx", reference.Index);
            WriteColor(writer, reference.ColorData);
            writer.WriteEndElement();
        }

        public static void WriteFontReference(XWriter writer, ShapeStyleFont fontReference)
        {
            writer.WriteStartElement("a:fontRef");
            // Unlike the format references, the font reference index is an enum and is serialized
            // to its name rather than written as a number.
            writer.WriteAttribute("idx", XEnumSerializer.Serialize(fontReference.Index));
            WriteColor(writer, fontReference.ColorData);
            writer.WriteEndElement();
        }
    }
}
