/*
 * Serializes a drawing element and everything nested inside it as XML through an XmlContentWriter,
 * converting layout sizes and offsets from points with ValueConverters.PointsToEmu. The static
 * Write entry points build a one-shot DrawingWriter around an ExportContext2. Its inherited
 * Context supplies drawing ids, relationship ids and block output. WriteRoot opens an outer
 * element and an anchor element, then writes position, extent, wrapping, document properties,
 * frame locks and the graphic. WriteElement dispatches each element by its type and recurses into
 * group and canvas children with isChild set to true. Preserved QueryParameters are honoured only
 * when their GetContext() equals ValueConverters.Sentinel, and their stored entries are replayed
 * as raw XML or as attributes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GemBox.Document;
using GemBox.Document.Drawing;

/// <summary>
/// Writes drawing element using <see cref="XmlContentWriter"/>.
/// </summary>
internal sealed class DrawingWriter : DrawingElementWriter2
{
    /// <summary>
    /// Instances are created only by the static Write method, one per call; the base class provides
    /// Context, which later hands out drawing ids and relationship ids.
    /// </summary>
    private DrawingWriter(ExportContext2 exportContext) : base(exportContext) { }

    /// <summary>
    /// Convenience overload that passes null for both hyperlink arguments, so WriteDocProperties
    /// emits no hyperlink child for the root element.
    /// </summary>
    public static void Write(XmlContentWriter writer, DrawingElement element, ExportContext2 exportContext)
        => Write(writer, element, exportContext, null, null);

    /// <summary>
    /// Writes drawing element using <paramref name="writer"/>.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="element">The drawing element to write.</param>
    /// <param name="exportContext">The export context.</param>
    /// <param name="hyperlink">The Hyperlink element.</param>
    /// <param name="hyperlinkId">The Hyperlink target.</param>
    public static void Write(XmlContentWriter writer, DrawingElement element, ExportContext2 exportContext,
        Hyperlink hyperlink, string hyperlinkId)
        => new DrawingWriter(exportContext).WriteRoot(writer, element, hyperlink, hyperlinkId);

    /// <summary>
    /// Opens one outer element around the anchor content and closes it after WriteAnchorContent
    /// returns, so the anchor is always its only child.
    /// </summary>
    private void WriteRoot(XmlContentWriter writer, DrawingElement element, Hyperlink hyperlink, string hyperlinkId)
    {
        // WriterContext swaps in a shared empty QueryParameters when the preserved data is
        // missing, of another type, or not tagged with the Sentinel context, so later Attributes
        // lookups have an object to index.
        var context = new WriterContext(element.GetPreservedData() as QueryParameters);

        // The outer element name comes from a resource lookup; the matching EndElement below
        // closes it.
        writer.StartElement(ResourceStrings.GetString(-1865008657));

        WriteAnchorContent(writer, element, context, hyperlink, hyperlinkId);

        writer.EndElement();
    }

    /// <summary>
    /// Writes the anchor element's attributes first, then its children in a fixed order: simple
    /// position, horizontal and vertical position, extent, effect extent, wrapping, doc properties,
    /// frame locks, graphic and relative positions. Attributes must precede any StartElement of a
    /// child, so the floating attributes are written before WriteSimplePosition runs.
    /// </summary>
    private void WriteAnchorContent(XmlContentWriter writer, DrawingElement element,
        WriterContext context, Hyperlink hyperlink, string hyperlinkId)
    {
        // Size, EffectPadding, LockAspectRatio and the relative position are read from this layout
        // for inline and floating elements alike.
        Layout layout = element.Layout;

        // The element name is a shared prefix plus one of two suffixes picked by IsFloating;
        // WriteWrapping reuses the same prefix when it builds the tight and through element names.
        writer.StartElement(string.Concat(ResourceStrings.GetString(-1865008673),
            layout.IsFloating ? ResourceStrings.GetString(-1864992382) : ResourceStrings.GetString(-1865409267)));
        // Stays null for inline layouts; every later use of floatingLayout is guarded by
        // layout.IsFloating.
        FloatingLayout floatingLayout = null;

        // Sets position for floating element.
        if (layout.IsFloating)
        {
            // A layout that reports IsFloating must be a FloatingLayout, otherwise this cast
            // throws InvalidCastException.
            floatingLayout = (FloatingLayout)layout;

            // DistanceFromText holds point values; each side is converted with PointsToEmu and
            // written in top, bottom, left, right order.
            Padding margin = floatingLayout.DistanceFromText;
            writer.WriteAttribute(ResourceStrings.GetString(-1865006088), ValueConverters.PointsToEmu(margin.Top));
            writer.WriteAttribute(ResourceStrings.GetString(-1865006128), ValueConverters.PointsToEmu(margin.Bottom));
            writer.WriteAttribute(ResourceStrings.GetString(-1865006092), ValueConverters.PointsToEmu(margin.Left));
            writer.WriteAttribute(ResourceStrings.GetString(-1865006100), ValueConverters.PointsToEmu(margin.Right));
            // This attribute is written with a constant false for every floating element.
            writer.WriteAttribute(ResourceStrings.GetString(-1865006540), false);

            // GetRelativeHeight returns a nullable value; when it has none, the fixed number
            // 251659264 is written in its place.
            writer.WriteAttribute(ResourceStrings.GetString(-1865006575), floatingLayout.GetRelativeHeight().GetValueOrDefault(251659264));
            // These four flags are written for every floating element whatever their value, so a
            // false flag still appears as an attribute.
            writer.WriteAttribute(ResourceStrings.GetString(-1865006140), floatingLayout.GetBehindDocument());
            writer.WriteAttribute(ResourceStrings.GetString(-1865410509), floatingLayout.GetLocked());
            writer.WriteAttribute(ResourceStrings.GetString(-1865006556), floatingLayout.GetLayoutInCell());
            writer.WriteAttribute(ResourceStrings.GetString(-1865006580), floatingLayout.GetAllowOverlap());

            // The simple position child is always written with both coordinates set to zero by
            // WriteSimplePosition.
            WriteSimplePosition(writer, ResourceStrings.GetString(-1865008699));
            // Horizontal and vertical positions follow the simple position, so the children keep
            // this order.
            WriteHorizontalPosition(writer, floatingLayout.HorizontalPosition);
            WriteVerticalPosition(writer, floatingLayout.VerticalPosition);
        }

        // The extent is written for inline and floating elements alike, with width and height
        // taken from layout.Size.
        WriteExtent(writer, ResourceStrings.GetString(-1865009102), layout.Size);

        // The effect extent child is skipped entirely when all four padding sides are zero.
        if (!layout.EffectPadding.IsZero())
            WriteEffectExtent(writer, layout.EffectPadding);

        // Writes text wrapping for floating element.
        if (layout.IsFloating)
            WriteWrapping(writer, floatingLayout.WrappingStyle, floatingLayout.WrapText,
                context.Attributes[ResourceStrings.GetString(-1865006818)] ?? ResourceStrings.GetString(-1865009118));

        // Metadata is passed only when the element has custom metadata, so elements without it get
        // a generated name from WriteDocProperties; the hyperlink arguments from Write are
        // forwarded unchanged.
        WriteDocProperties(writer, ResourceStrings.GetString(-1865008984), element.ElementType,
            element.HasCustomMetadata() ? element.Metadata : null, context, hyperlink, hyperlinkId);

        // Frame locks are written only when LockAspectRatio is true, so the flag passed on is
        // always true here.
        if (layout.LockAspectRatio)
            WriteFrameLocks(writer, layout.LockAspectRatio);

        // The graphic is written after the doc properties and frame locks; it ends up calling
        // WriteElement with isChild false.
        WriteGraphic(writer, element, context);

        // The relative position is written after the graphic, and each axis is checked on its own,
        // so one axis can be present without the other.
        PercentagePosition relativePosition = element.Layout.GetRelativePosition();
        if (relativePosition != null)
        {
            // A negative Value skips the axis; zero or any positive fraction is written by
            // WriteRelativeHorizontalPosition.
            if (relativePosition.GetHorizontal().Value >= 0d)
                WriteRelativeHorizontalPosition(writer, relativePosition.GetHorizontal());

            // Same rule for the vertical axis: a negative Value skips it.
            if (relativePosition.GetVertical().Value >= 0d)
                WriteRelativeVerticalPosition(writer, relativePosition.GetVertical());
        }

        // Closes the anchor element opened with the floating or inline suffix.
        writer.EndElement();
    }

    /// <summary>
    /// Writes an element named by the caller with two coordinate attributes that are always zero.
    /// </summary>
    private static void WriteSimplePosition(XmlContentWriter writer, string name)
    {
        writer.StartElement(name);
        writer.WriteAttribute(ResourceStrings.GetString(-1865225479), 0);
        writer.WriteAttribute(ResourceStrings.GetString(-1865225530), 0);
        writer.EndElement();
    }

    /// <summary>
    /// Writes the position's RelativeTo anchor as an attribute, then exactly one child. Absolute
    /// positions get an offset child in EMU converted from points; every other position type gets
    /// an alignment child holding the formatted type.
    /// </summary>
    private static void WriteHorizontalPosition(XmlContentWriter writer, HorizontalPosition position)
    {
        writer.StartElement(ResourceStrings.GetString(-1865008999));
        writer.WriteAttribute(ResourceStrings.GetString(-1865006729), ValueConverters.FormatHorizontalPositionAnchor(position.RelativeTo));
        if (position.PositionType == HorizontalPositionType.Absolute)
            writer.WriteElement(ResourceStrings.GetString(-1865008906), ValueConverters.PointsToEmu(position.Value));
        else
            writer.WriteElement(ResourceStrings.GetString(-1865008925), ValueConverters.FormatHorizontalPositionType(position.PositionType));
        writer.EndElement();
    }

    /// <summary>
    /// The relative horizontal position is a fraction scaled by 100000 and rounded, so 0.5 becomes
    /// 50000 and 0.123456 becomes 12346.
    /// </summary>
    private static void WriteRelativeHorizontalPosition(XmlContentWriter writer, HorizontalPosition position)
    {
        writer.StartElement(ResourceStrings.GetString(-1865008940));
        writer.WriteAttribute(ResourceStrings.GetString(-1865006729), ValueConverters.FormatHorizontalPositionAnchor(position.RelativeTo));
        writer.WriteElement(ResourceStrings.GetString(-1865008960), (int)Math.Round(position.Value * 100000d));
        writer.EndElement();
    }

    /// <summary>
    /// Mirrors WriteHorizontalPosition for the vertical axis and uses the same offset and alignment
    /// child names; only the element name and the anchor and type formatters differ.
    /// </summary>
    private static void WriteVerticalPosition(XmlContentWriter writer, VerticalPosition position)
    {
        writer.StartElement(ResourceStrings.GetString(-1865007300));
        writer.WriteAttribute(ResourceStrings.GetString(-1865006729), ValueConverters.FormatVerticalPositionAnchor(position.RelativeTo));
        if (position.PositionType == VerticalPositionType.Absolute)
            writer.WriteElement(ResourceStrings.GetString(-1865008906), ValueConverters.PointsToEmu(position.Value));
        else
            writer.WriteElement(ResourceStrings.GetString(-1865008925), ValueConverters.FormatVerticalPositionType(position.PositionType));
        writer.EndElement();
    }

    /// <summary>
    /// The vertical fraction is scaled the same way as the horizontal one: 0.25 becomes 25000.
    /// </summary>
    private static void WriteRelativeVerticalPosition(XmlContentWriter writer, VerticalPosition position)
    {
        writer.StartElement(ResourceStrings.GetString(-1865007319));
        writer.WriteAttribute(ResourceStrings.GetString(-1865006729), ValueConverters.FormatVerticalPositionAnchor(position.RelativeTo));
        writer.WriteElement(ResourceStrings.GetString(-1865007355), (int)Math.Round(position.Value * 100000d));
        writer.EndElement();
    }

    /// <summary>
    /// Unpacks a Size so that callers holding a Size and callers holding loose width and height
    /// share one writer.
    /// </summary>
    private static void WriteExtent(XmlContentWriter writer, string name, Size size)
        => WriteExtent(writer, name, size.Width, size.Height);

    /// <summary>
    /// Width and height arrive in points and are both converted by PointsToEmu before being written
    /// as attributes.
    /// </summary>
    private static void WriteExtent(XmlContentWriter writer, string name, double width, double height)
    {
        writer.StartElement(name);
        writer.WriteAttribute(ResourceStrings.GetString(-1865292228), ValueConverters.PointsToEmu(width));
        writer.WriteAttribute(ResourceStrings.GetString(-1865286419), ValueConverters.PointsToEmu(height));
        writer.EndElement();
    }

    /// <summary>
    /// Writes the four sides in left, top, right, bottom order, which differs from the top, bottom,
    /// left, right order used for DistanceFromText above.
    /// </summary>
    private static void WriteEffectExtent(XmlContentWriter writer, Padding padding)
    {
        writer.StartElement(ResourceStrings.GetString(-1865007248));
        writer.WriteAttribute(ResourceStrings.GetString(-1865225443), ValueConverters.PointsToEmu(padding.Left));
        writer.WriteAttribute(ResourceStrings.GetString(-1865225611), ValueConverters.PointsToEmu(padding.Top));
        writer.WriteAttribute(ResourceStrings.GetString(-1865225269), ValueConverters.PointsToEmu(padding.Right));
        writer.WriteAttribute(ResourceStrings.GetString(-1865222661), ValueConverters.PointsToEmu(padding.Bottom));
        writer.EndElement();
    }

    /// <summary>
    /// Writes at most one wrapping element for a floating element; the wrapText value is written
    /// only for the Square, Tight and Through styles.
    /// </summary>
    private static void WriteWrapping(XmlContentWriter writer, TextWrappingStyle style, WrapTextType wrapText, string wrapPolygon)
    {
        switch (style)
        {
            // BehindText and InFrontOfText share the same empty element; the resulting text flow
            // is not encoded by this choice.
            case TextWrappingStyle.BehindText:
            case TextWrappingStyle.InFrontOfText:
                writer.WriteEmptyElement(ResourceStrings.GetString(-1865007254));
                return;

            // Square wrapping writes one element carrying the formatted WrapTextType as its only
            // attribute.
            case TextWrappingStyle.Square:
                writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865007272), ResourceStrings.GetString(-1865006667), ValueConverters.FormatWrapTextType(wrapText));
                return;

            // TopAndBottom writes an empty element with no wrap-side attribute.
            case TextWrappingStyle.TopAndBottom:
                writer.WriteEmptyElement(ResourceStrings.GetString(-1865007180));
                return;

            // Tight and Through build their element name from the anchor prefix plus a
            // style-specific suffix, and both carry the wrap-side attribute and the polygon.
            case TextWrappingStyle.Tight:
            case TextWrappingStyle.Through:
                writer.StartElement(ResourceStrings.GetString(-1865008673) +
                    (style == TextWrappingStyle.Tight ? ResourceStrings.GetString(-1865006503) : ResourceStrings.GetString(-1865006440)));
                writer.WriteAttribute(ResourceStrings.GetString(-1865006667), ValueConverters.FormatWrapTextType(wrapText));
                // The polygon string is written verbatim as the element's content, so it has to be
                // a complete XML fragment already.
                writer.WriteRawContent(wrapPolygon);
                writer.EndElement();
                return;

            // Any other style writes no wrapping element at all.
            default:
                return;
        }
    }

    /// <summary>
    /// Writes a document-properties element named by the caller. It serves the anchor, child
    /// shapes, child groups and picture non-visual properties alike.
    /// </summary>
    private void WriteDocProperties(XmlContentWriter writer, string name, ElementType type,
        DrawingMetadata metadata, WriterContext context, Hyperlink hyperlink, string hyperlinkId)
    {
        writer.StartElement(name);
        // Each call takes the next id from the shared Context, so ids follow write order: the
        // anchor's properties are numbered before any child written later inside the graphic.
        int id = Context.GetNextDrawingId();
        writer.WriteAttribute(ResourceStrings.GetString(-1865399963), id);
        // A non-null metadata.Name is written as it is, even when empty; when it is null the name
        // is the element class name, a separator resource and the id, so id 3 yields the class
        // name, the separator and then 3.
        writer.WriteAttribute(ResourceStrings.GetString(-1865257806),
            metadata?.Name ?? string.Concat(ValueConverters.GetElementClassName(type), ResourceStrings.GetString(-1865220374), id.ToString()));

        // Description and title are written only when non-empty, and the hidden flag only when
        // GetHidden returns true, so default metadata adds just the name.
        if (metadata != null)
        {
            if (!string.IsNullOrEmpty(metadata.Description))
                writer.WriteAttribute(ResourceStrings.GetString(-1865006700), metadata.Description);

            if (!string.IsNullOrEmpty(metadata.Title))
                writer.WriteAttribute(ResourceStrings.GetString(-1865214050), metadata.Title);

            if (metadata.GetHidden())
                writer.WriteAttribute(ResourceStrings.GetString(-1865410171), true);
        }

        // The hyperlink child references hyperlinkId, passed in by the caller, rather than a
        // target read from the Hyperlink; ScreenTip and TargetFrame are added only when non-empty.
        if (hyperlink != null)
        {
            writer.StartElement(ResourceStrings.GetString(-1865007190));
            writer.WriteAttribute(ResourceStrings.GetString(-1864994192), hyperlinkId);

            if (!string.IsNullOrEmpty(hyperlink.ScreenTip))
                writer.WriteAttribute(ResourceStrings.GetString(-1864992267), hyperlink.ScreenTip);

            if (!string.IsNullOrEmpty(hyperlink.TargetFrame))
                writer.WriteAttribute(ResourceStrings.GetString(-1864992281), hyperlink.TargetFrame);

            writer.EndElement();
        }

        // Write additional attributes from Properties.
        if (context != null)
            foreach (KeyValuePair<string, string> attribute in context.Attributes.EnumerateWithPrefix(string.Concat(name, ResourceStrings.GetString(-1865223420))))
                writer.WriteRawContent(attribute.Value);

        // Closes the doc-properties element; nothing is written after the preserved extras.
        writer.EndElement();
    }

    /// <summary>
    /// Writes two nested elements; the inner one carries the same constant attribute pair that
    /// WriteGraphic writes, plus the aspect-ratio flag.
    /// </summary>
    private static void WriteFrameLocks(XmlContentWriter writer, bool lockAspectRatio)
    {
        writer.StartElement(ResourceStrings.GetString(-1865007225));
        writer.StartElement(ResourceStrings.GetString(-1865007108));
        writer.WriteAttribute(ResourceStrings.GetString(-1865007150), ResourceStrings.GetString(-1865214678));
        writer.WriteAttribute(ResourceStrings.GetString(-1865006625), lockAspectRatio);
        writer.EndElement();
        writer.EndElement();
    }

    /// <summary>
    /// Wraps the graphic data in an outer element with a constant attribute; the context argument
    /// is handed to WriteGraphicData.
    /// </summary>
    private void WriteGraphic(XmlContentWriter writer, DrawingElement element, WriterContext context)
    {
        writer.StartElement(ResourceStrings.GetString(-1865007164));
        writer.WriteAttribute(ResourceStrings.GetString(-1865007150), ResourceStrings.GetString(-1865214678));
        WriteGraphicData(writer, element, context);
        writer.EndElement();
    }

    /// <summary>
    /// The graphic-data element gets an attribute derived from the element type by GetElementName,
    /// then the element body via WriteElement with isChild false, because the anchor already
    /// carries the position and doc properties.
    /// </summary>
    private void WriteGraphicData(XmlContentWriter writer, DrawingElement element, WriterContext context)
    {
        writer.StartElement(ResourceStrings.GetString(-1865007564));
        writer.WriteAttribute(ResourceStrings.GetString(-1865409593), ValueConverters.GetElementName(element.ElementType));
        WriteElement(writer, element, false);
        writer.EndElement();
    }

    /// <summary>
    /// Writes one shape or text box. Only child shapes write their own doc properties here, because
    /// a top-level shape's properties were already written inside the anchor.
    /// </summary>
    private void WriteShape(XmlContentWriter writer, Shape shape, WriterContext context, bool isChild)
    {
        writer.StartElement(ResourceStrings.GetString(-1865007584));

        if (isChild)
            WriteDocProperties(writer, ResourceStrings.GetString(-1865007598), ElementType.Shape,
                shape.HasCustomMetadata() ? shape.Metadata : null, context, null, null);

        // Lines get an empty non-visual marker; every other shape gets a marker whose single
        // attribute is true exactly when the shape is a text box.
        if (shape.ShapeType == ShapeType.Line)
            writer.WriteEmptyElement(ResourceStrings.GetString(-1865007614));
        else
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865007504), ResourceStrings.GetString(-1865007506),
                shape.ElementType == ElementType.TextBox);

        // Shape properties come before the style and the text, which fixes the child order of the
        // shape element.
        WriteShapeProperties(writer, shape, context, isChild);

        // The style block is written only when GetStyle returns a value; it is fetched twice, once
        // for the check and once for the write.
        if (shape.GetStyle() != null)
            WriteShapeStyle(writer, shape.GetStyle());

        // Text boxes write their block content first and their body properties second; shapes that
        // are not text boxes take the else branch instead.
        if (shape.ElementType == ElementType.TextBox)
        {
            var textBox = (TextBox)shape;
            WriteTextBoxContent(writer, textBox);
            WriteBodyProperties(writer, textBox.TextBoxFormat);
        }
        else
        {
            // Write style for shape.
            string xmlString = context.GetShapeText(shape);
            // GetShapeText returns preserved text, or a default resource for styled or preset
            // shapes, or null for an unstyled custom shape; null or empty writes nothing.
            if (!string.IsNullOrEmpty(xmlString))
                writer.WriteRawContent(xmlString);
        }

        writer.EndElement();
    }

    /// <summary>
    /// Writes a picture element with a constant attribute, followed by non-visual properties, the
    /// blip fill and the shape properties in that order.
    /// </summary>
    private void WritePicture(XmlContentWriter writer, Picture picture, WriterContext context, bool isChild)
    {
        writer.StartElement(ResourceStrings.GetString(-1865007534));
        writer.WriteAttribute(ResourceStrings.GetString(-1865007548), ResourceStrings.GetString(-1865003419));

        // BlipContext may be something other than a PictureContext, in which case null is passed;
        // both callees tolerate a null context through null-conditional access.
        WriteNonVisualPictureProperties(writer, picture.BlipContext as PictureContext);
        WriteBlipFill(writer, picture.BlipFill, picture.BlipContext as PictureContext, true);

        // Shape properties.
        WriteShapeProperties(writer, picture, context, isChild);

        // Closes the picture element after its shape properties.
        writer.EndElement();
    }

    /// <summary>
    /// Builds the element name from the tag for the element type plus a suffix, so shapes, text
    /// boxes and pictures each get their own properties element.
    /// </summary>
    private void WriteShapeProperties(XmlContentWriter writer, Shape shape, WriterContext context, bool isChild)
    {
        writer.StartElement(string.Concat(ValueConverters.GetElementTagName(shape.ElementType), ResourceStrings.GetString(-1865007436)));

        Size2D position;
        // Only child elements with a floating layout write their own offset; top-level drawings
        // write 0,0 because the anchor already holds their position.
        if (isChild && shape.Layout is FloatingLayout floatingLayout)
            position = new Size2D(floatingLayout.HorizontalPosition.Value, floatingLayout.VerticalPosition.Value);
        else
            position = new Size2D(0d, 0d);

        // The transform is followed by geometry, fill and outline, and the preserved extras come
        // last.
        WriteTransform(writer, shape.Layout.Transform, position, shape.Layout.Size, null, ResourceStrings.GetString(-1865007432));

        WriteGeometry(writer, shape);

        // Fill
        WriteFill(writer, shape.Fill);

        // Outline.
        WriteOutline(writer, shape.Outline, shape.GetStartArrow(), shape.GetEndArrow());

        // Replays preserved raw entries under a shared prefix, except those whose key contains a
        // marker string; WriteGroupProperties replays the same prefix without this filter.
        foreach (KeyValuePair<string, string> attribute in context.Attributes.EnumerateWithPrefix(ResourceStrings.GetString(-1865005306)))
            if (!attribute.Key.Contains(ResourceStrings.GetString(-1865007445)))
                writer.WriteRawContent(attribute.Value);

        writer.EndElement();
    }

    /// <summary>
    /// Writes the text box content element and an optional id taken from GetTextBoxId, then hands
    /// the blocks to Context.WriteBlocks, so paragraph output comes from the shared export context.
    /// </summary>
    private void WriteTextBoxContent(XmlContentWriter writer, TextBox textBox)
    {
        writer.StartElement(ResourceStrings.GetString(-1865007472));

        if (textBox.GetTextBoxId().HasValue)
            writer.WriteAttribute(ResourceStrings.GetString(-1865399963), textBox.GetTextBoxId().Value);

        Context.WriteBlocks(writer, textBox.Blocks);

        writer.EndElement();
    }

    /// <summary>
    /// Writes the body-properties element for a text box: text direction, wrap mode, the four
    /// internal margins in EMU and the vertical alignment are always written, and the upright flag
    /// only when true.
    /// </summary>
    private static void WriteBodyProperties(XmlContentWriter writer, TextBoxFormat format)
    {
        writer.StartElement(ResourceStrings.GetString(-1865007487));
        writer.WriteAttribute(ResourceStrings.GetString(-1865260012), ValueConverters.FormatTextDirection(format.TextDirection));
        // WrapText chooses between two string resources rather than writing a boolean.
        writer.WriteAttribute(ResourceStrings.GetString(-1865404590), format.WrapText ? ResourceStrings.GetString(-1865410691) : ResourceStrings.GetString(-1865193199));
        writer.WriteAttribute(ResourceStrings.GetString(-1865005302), ValueConverters.PointsToEmu(format.InternalMargin.Left));
        writer.WriteAttribute(ResourceStrings.GetString(-1865005185), ValueConverters.PointsToEmu(format.InternalMargin.Top));
        writer.WriteAttribute(ResourceStrings.GetString(-1865005212), ValueConverters.PointsToEmu(format.InternalMargin.Right));
        writer.WriteAttribute(ResourceStrings.GetString(-1865005207), ValueConverters.PointsToEmu(format.InternalMargin.Bottom));
        writer.WriteAttribute(ResourceStrings.GetString(-1864992382), ValueConverters.FormatVerticalAlignment(format.VerticalAlignment));

        if (format.IsUpright())
            writer.WriteAttribute(ResourceStrings.GetString(-1865005218), true);

        // Preserved data is used only when it is a QueryParameters tagged with the Sentinel
        // context; anything else is treated as absent.
        var preserved = format.GetPreservedData() as QueryParameters;
        if (preserved != null && preserved.GetContext() != ValueConverters.Sentinel)
            preserved = null;

        // Without preserved data, three attributes get fixed default values. With it, each
        // preserved entry under the prefix is written as an attribute named by its key.
        if (preserved == null)
        {
            writer.WriteAttribute(ResourceStrings.GetString(-1865007376), ResourceStrings.GetString(-1865292107));
            writer.WriteAttribute(ResourceStrings.GetString(-1865007379), ResourceStrings.GetString(-1865292107));
            writer.WriteAttribute(ResourceStrings.GetString(-1865007398), ResourceStrings.GetString(-1865220809));
        }
        else
        {
            foreach (KeyValuePair<string, string> attribute in preserved.EnumerateWithPrefix(ResourceStrings.GetString(-1865005248)))
                writer.WriteAttribute(attribute.Key, attribute.Value);
        }

        // One preserved child is appended before the autofit element and four after it, so
        // preserved content stays in place around the autofit choice.
        if (preserved != null)
            preserved.AppendValue(writer, ResourceStrings.GetString(-1865007416));

        // Writes exactly one autofit element for the three listed values and nothing for any other
        // value.
        switch (format.AutoFit)
        {
            case TextAutoFit.None:
                writer.WriteEmptyElement(ResourceStrings.GetString(-1865007833));
                break;
            case TextAutoFit.ShrinkTextOnOverflow:
                writer.StartElement(ResourceStrings.GetString(-1865007851));
                // Font scale and line-space reduction are fractions multiplied by 100000 and
                // truncated by the cast, so 0.925 becomes 92500 and 0.199999 becomes 19999, unlike
                // the rounding used for positions.
                double? fontScale = format.GetFontScale();
                if (fontScale.HasValue)
                    writer.WriteAttribute(ResourceStrings.GetString(-1865005171), (int)(fontScale.Value * 100000d));
                double? lineSpaceReduction = format.GetLineSpaceReduction();
                if (lineSpaceReduction.HasValue)
                    writer.WriteAttribute(ResourceStrings.GetString(-1865005059), (int)(lineSpaceReduction.Value * 100000d));
                writer.EndElement();
                break;
            case TextAutoFit.ResizeShapeToFitText:
                writer.WriteEmptyElement(ResourceStrings.GetString(-1865007871));
                break;
        }

        if (preserved != null)
            preserved.AppendValues(writer, new string[]
            {
                ResourceStrings.GetString(-1865007745),
                ResourceStrings.GetString(-1865007775),
                ResourceStrings.GetString(-1865007786),
                ResourceStrings.GetString(-1865006933),
            });

        // Closes the body-properties element after the trailing preserved values.
        writer.EndElement();
    }

    /// <summary>
    /// Picture doc properties always use the generated name, because metadata is null, and replay
    /// no preserved extras, because context is null.
    /// </summary>
    private void WriteNonVisualPictureProperties(XmlContentWriter writer, PictureContext context)
    {
        writer.StartElement(ResourceStrings.GetString(-1865007783));
        WriteDocProperties(writer, ResourceStrings.GetString(-1865007689), ElementType.Picture, null, null, null, null);

        // Without non-visual data the inner element is written empty; with it the element is
        // opened even when the bag lookup below fails, and then stays empty.
        if (context?.GetNonVisualData() != null)
        {
            writer.StartElement(ResourceStrings.GetString(-1865007705));
            PropertyBag bag;
            if (context.GetNonVisualData().GetLists().TryGetValue(ResourceStrings.GetString(-1865006946), out bag))
            {
                // The bag name holds an XML template. Each property whose formatted value is not
                // null replaces every occurrence of its key between the two delimiters with the
                // value between them, so a key k formatted as 5 turns the delimited k into a
                // delimited 5.
                string xml = bag.GetName();
                foreach (KeyValuePair<string, object> property in bag.GetProperties())
                {
                    string value = Context.FormatValue(property.Value);
                    if (value != null)
                        xml = xml.Replace(
                            string.Concat(ResourceStrings.GetString(-1865007724), property.Key, ResourceStrings.GetString(-1865220860)),
                            string.Concat(ResourceStrings.GetString(-1865007724), value, ResourceStrings.GetString(-1865220860)));
                }
                // The substituted template is written verbatim, so it has to be well-formed once
                // all replacements are done.
                writer.WriteRawContent(xml);
            }
            writer.EndElement();
        }
        else
        {
            writer.WriteEmptyElement(ResourceStrings.GetString(-1865007705));
        }

        writer.EndElement();
    }

    /// <summary>
    /// Writes a blip fill; isPicture picks the element name, so a picture element and a fill inside
    /// shape properties use different names.
    /// </summary>
    private void WriteBlipFill(XmlContentWriter writer, PictureBrush brush, PictureContext context, bool isPicture)
    {
        writer.StartElement(isPicture ? ResourceStrings.GetString(-1865007626) : ResourceStrings.GetString(-1865007737));

        // The state-flags attribute appears only when the flags are non-zero, while
        // RotateWithShape is always written.
        if (brush.GetStateFlags() != 0)
            writer.WriteAttribute(ResourceStrings.GetString(-1865005080), brush.GetStateFlags());

        writer.WriteAttribute(ResourceStrings.GetString(-1865005090), brush.RotateWithShape);

        // The brush owner is passed so that Context can key the relationship ids; WriteBlip writes
        // nothing when PictureContent is null.
        WriteBlip(writer, brush.PictureContent, context, brush.GetOwner() as Element);

        // The crop rectangle element is always written; because zero sides are omitted, an
        // uncropped picture yields an empty element.
        WriteRelativeRectangle(writer, ResourceStrings.GetString(-1865007645), brush.GetCropRectangle());

        // Tiling writes a tile element with offsets, scales, mirror and alignment; otherwise a
        // stretch element is written, with an inner rectangle only if some stretch side is
        // non-zero.
        if (brush.TileAsTexture)
        {
            writer.StartElement(ResourceStrings.GetString(-1865007661));
            // Offsets are converted from points to EMU and scales are written as percentages;
            // either is omitted when zero.
            WriteEmuAttribute(writer, ResourceStrings.GetString(-1865005534), brush.TilingOffsetX);
            WriteEmuAttribute(writer, ResourceStrings.GetString(-1865328059), brush.TilingOffsetY);
            WritePercentageAttribute(writer, ResourceStrings.GetString(-1865005527), brush.TilingScaleX);
            WritePercentageAttribute(writer, ResourceStrings.GetString(-1865005552), brush.TilingScaleY);

            string value;
            // Horizontal and Vertical reuse the same resources as the x and y attribute names in
            // WritePoint, and any unlisted mirror value writes the fallback resource.
            switch (brush.TilingMirrorType)
            {
                case TileMirrorTypes.Horizontal:
                    value = ResourceStrings.GetString(-1865225479);
                    break;
                case TileMirrorTypes.Vertical:
                    value = ResourceStrings.GetString(-1865225530);
                    break;
                case TileMirrorTypes.Both:
                    value = ResourceStrings.GetString(-1865005556);
                    break;
                default:
                    value = ResourceStrings.GetString(-1865193199);
                    break;
            }
            writer.WriteAttribute(ResourceStrings.GetString(-1865412582), value);

            // The side values reuse the rectangle side resources from WriteRelativeRectangle; any
            // alignment not listed writes a default resource.
            switch (brush.TilingAlignment)
            {
                case RectangleAlignment.Top:
                    value = ResourceStrings.GetString(-1865225611);
                    break;
                case RectangleAlignment.Bottom:
                    value = ResourceStrings.GetString(-1865222661);
                    break;
                case RectangleAlignment.Left:
                    value = ResourceStrings.GetString(-1865225443);
                    break;
                case RectangleAlignment.Right:
                    value = ResourceStrings.GetString(-1865225269);
                    break;
                case RectangleAlignment.TopRight:
                    value = ResourceStrings.GetString(-1865400074);
                    break;
                case RectangleAlignment.BottomLeft:
                    value = ResourceStrings.GetString(-1865005453);
                    break;
                case RectangleAlignment.BottomRight:
                    value = ResourceStrings.GetString(-1865398413);
                    break;
                case RectangleAlignment.Center:
                    value = ResourceStrings.GetString(-1865006275);
                    break;
                default:
                    value = ResourceStrings.GetString(-1865007674);
                    break;
            }
            writer.WriteAttribute(ResourceStrings.GetString(-1865005561), value);

            writer.EndElement();
        }
        else
        {
            writer.StartElement(ResourceStrings.GetString(-1865007667));
            // A stretch with all four sides zero leaves the stretch element empty.
            if (brush.StretchLeft != 0d || brush.StretchTop != 0d || brush.StretchRight != 0d || brush.StretchBottom != 0d)
                WriteRelativeRectangle(writer, ResourceStrings.GetString(-1865008067),
                    new RelativeRectangle(brush.StretchLeft, brush.StretchTop, brush.StretchRight, brush.StretchBottom));
            writer.EndElement();
        }

        writer.EndElement();
    }

    /// <summary>
    /// Writes the blip element that references the picture's data by relationship id, then its
    /// compression attribute, effects and extensions.
    /// </summary>
    private void WriteBlip(XmlContentWriter writer, PictureContent picture, PictureContext context, Element owner)
    {
        if (picture == null)
            return;

        writer.StartElement(ResourceStrings.GetString(-1865008084));

        Content content = picture.Content;
        // SVG pictures reference a raster fallback in the main attribute, while the SVG itself is
        // referenced from the extension written by WriteSvgExtension.
        bool isSvg = picture.ContentType == PictureContentType.Svg;

        if (!isSvg)
        {
            // A non-empty Link selects the linked attribute name instead of the embedded one; the
            // id comes from Context.GetRelationshipId for this content and owner.
            writer.WriteAttribute(!string.IsNullOrEmpty(content.Link) ? ResourceStrings.GetString(-1865005475) : ResourceStrings.GetString(-1865005461),
                Context.GetRelationshipId(content, owner));
        }
        else
        {
            Content fallback = picture.SecondaryContent;
            // When no secondary content exists, a PNG fallback is generated: the error image if
            // Content is null, otherwise a conversion of the SVG stream.
            if (fallback == null)
            {
                Stream stream = null;
                if (picture.Content == null)
                {
                    stream = PictureLoader.ErrorImage;
                }
                else
                {
                    bool converted;
                    // TryConvert fills stream through the ref parameter; when it returns false the
                    // fixed fallback image is used instead.
                    if (!DecodeWriter.TryConvert((Stream)picture.Content.GetStream(), ref stream, out converted))
                        stream = PictureLoader.FallbackImage;
                }

                // The generated fallback is wrapped as new Content with the PNG content type, so
                // it gets its own relationship id.
                fallback = new Content(ContentTypeMapper.GetContentType(PictureContentType.Png), stream);
            }

            writer.WriteAttribute(ResourceStrings.GetString(-1865005461), Context.GetRelationshipId(fallback, owner));
        }

        // A compression attribute is written only for non-default types, and unlisted types map to
        // the fallback resource.
        if (picture.CompressionType != default(PictureCompressionType))
        {
            string value;
            switch (picture.CompressionType)
            {
                case PictureCompressionType.Email:
                    value = ResourceStrings.GetString(-1865343952);
                    break;
                case PictureCompressionType.HighQualityPrint:
                    value = ResourceStrings.GetString(-1865005389);
                    break;
                case PictureCompressionType.Print:
                    value = ResourceStrings.GetString(-1865348914);
                    break;
                case PictureCompressionType.Screen:
                    value = ResourceStrings.GetString(-1865005403);
                    break;
                default:
                    value = ResourceStrings.GetString(-1865193199);
                    break;
            }

            writer.WriteAttribute(ResourceStrings.GetString(-1865005504), value);
        }

        // Effects must precede extensions, so the blip's children keep this order.
        WriteBitmapEffects(writer, picture.bitmapEffects, context);
        WriteBlipExtensions(writer, content, context, isSvg, owner);

        writer.EndElement();
    }

    /// <summary>
    /// Walks a fixed sequence of effects, and that sequence is their output order. For each one, a
    /// value set on the model is written; otherwise the preserved raw element stored under the same
    /// name in the context is replayed.
    /// </summary>
    private static void WriteBitmapEffects(XmlContentWriter writer, GemBox.Drawing.Imaging.BitmapEffects effects, PictureContext context)
    {
        // The alpha modulation value is written as a percentage through FormatPercentage.
        if (effects != null && effects.AlphaModFix.HasValue)
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865005400), ResourceStrings.GetString(-1865005642), ValueConverters.FormatPercentage(effects.AlphaModFix.Value));
        else
            writer.WriteRawContent(context?.GetEffectElements()[ResourceStrings.GetString(-1865005400)]);

        // Thresholds are stored on a 0 to 255 scale and divided by 255 first, so 128 becomes about
        // 0.502 before FormatPercentage.
        if (effects != null && effects.AlphaBiLevelThreshold.HasValue)
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865005324), ResourceStrings.GetString(-1865005636), ValueConverters.FormatPercentage(effects.AlphaBiLevelThreshold.Value / 255d));
        else
            writer.WriteRawContent(context?.GetEffectElements()[ResourceStrings.GetString(-1865005324)]);

        // The nullable flags are compared to true, so both null and false fall back to the
        // preserved element.
        if (effects != null && effects.AlphaCeiling == true)
            writer.WriteEmptyElement(ResourceStrings.GetString(-1865005343));
        else
            writer.WriteRawContent(context?.GetEffectElements()[ResourceStrings.GetString(-1865005343)]);

        if (effects != null && effects.AlphaFloor == true)
            writer.WriteEmptyElement(ResourceStrings.GetString(-1865005346));
        else
            writer.WriteRawContent(context?.GetEffectElements()[ResourceStrings.GetString(-1865005346)]);

        if (effects != null && effects.AlphaInv == true)
            writer.WriteEmptyElement(ResourceStrings.GetString(-1865005363));
        else
            writer.WriteRawContent(context?.GetEffectElements()[ResourceStrings.GetString(-1865005363)]);

        // This effect has no model property and is only ever replayed from the preserved effect
        // elements.
        writer.WriteRawContent(context?.GetEffectElements()[ResourceStrings.GetString(-1865008097)]);

        if (effects != null && effects.AlphaRepl.HasValue)
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865005762), ResourceStrings.GetString(-1865005649), ValueConverters.FormatPercentage(effects.AlphaRepl.Value));
        else
            writer.WriteRawContent(context?.GetEffectElements()[ResourceStrings.GetString(-1865005762)]);

        if (effects != null && effects.BiLevelThreshold.HasValue)
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865005794), ResourceStrings.GetString(-1865005636), ValueConverters.FormatPercentage(effects.BiLevelThreshold.Value / 255d));
        else
            writer.WriteRawContent(context?.GetEffectElements()[ResourceStrings.GetString(-1865005794)]);

        // The blur radius is written as it is, with no unit conversion.
        if (effects != null && effects.BlurRadius.HasValue)
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865005738), ResourceStrings.GetString(-1865289236), effects.BlurRadius.Value);
        else
            writer.WriteRawContent(context?.GetEffectElements()[ResourceStrings.GetString(-1865005738)]);

        // If either brightness or contrast is set, both attributes are written and the missing one
        // becomes 0 through GetValueOrDefault.
        if (effects != null && (effects.ClrChangeBrightness.HasValue || effects.ClrChangeContrast.HasValue))
        {
            writer.StartElement(ResourceStrings.GetString(-1865005778));
            writer.WriteAttribute(ResourceStrings.GetString(-1865005677), effects.ClrChangeBrightness.GetValueOrDefault().ToString());
            writer.WriteAttribute(ResourceStrings.GetString(-1865005690), effects.ClrChangeContrast.GetValueOrDefault().ToString());
            writer.EndElement();
        }
        else
        {
            writer.WriteRawContent(context?.GetEffectElements()[ResourceStrings.GetString(-1865005778)]);
        }

        if (effects != null && (effects.ClrReplColor1.HasValue || effects.ClrReplColor2.HasValue))
        {
            // Colors go through one format string resource with the invariant culture; an unset
            // color leaves its attribute out while the element is still written.
            string hex1 = !effects.ClrReplColor1.HasValue ? null : string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865404016), effects.ClrReplColor1.Value);
            string hex2 = !effects.ClrReplColor2.HasValue ? null : string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865404016), effects.ClrReplColor2.Value);

            writer.StartElement(ResourceStrings.GetString(-1865005824));
            if (hex1 != null)
                writer.WriteAttribute(ResourceStrings.GetString(-1865005577), hex1);

            if (hex2 != null)
                writer.WriteAttribute(ResourceStrings.GetString(-1865005572), hex2);

            writer.EndElement();
        }
        else
        {
            writer.WriteRawContent(context?.GetEffectElements()[ResourceStrings.GetString(-1865005824)]);
        }

        if (effects != null && (effects.DuotoneColor1.HasValue || effects.DuotoneColor2.HasValue))
        {
            string hex1 = !effects.DuotoneColor1.HasValue ? null : string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865404016), effects.DuotoneColor1.Value);
            string hex2 = !effects.DuotoneColor2.HasValue ? null : string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865404016), effects.DuotoneColor2.Value);

            writer.StartElement(ResourceStrings.GetString(-1865005710));
            if (hex1 != null)
                writer.WriteAttribute(ResourceStrings.GetString(-1865005599), hex1);

            if (hex2 != null)
                writer.WriteAttribute(ResourceStrings.GetString(-1865005613), hex2);

            writer.EndElement();
        }
        else
        {
            writer.WriteRawContent(context?.GetEffectElements()[ResourceStrings.GetString(-1865005710)]);
        }

        // The overlay color sits two levels deep inside the overlay element.
        if (effects != null && effects.FillOverlayColor.HasValue)
        {
            string hex = string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865404016), effects.FillOverlayColor.Value);

            writer.StartElement(ResourceStrings.GetString(-1865005434));
            writer.StartElement(ResourceStrings.GetString(-1865005276));
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865008565), ResourceStrings.GetString(-1865397158), hex);
            writer.EndElement();
            writer.EndElement();
        }
        else
        {
            writer.WriteRawContent(context?.GetEffectElements()[ResourceStrings.GetString(-1865005434)]);
        }

        if (effects != null && effects.Grayscl == true)
            writer.WriteEmptyElement(ResourceStrings.GetString(-1865005724));
        else
            writer.WriteRawContent(context?.GetEffectElements()[ResourceStrings.GetString(-1865005724)]);

        // Each HSL component is written as its own attribute and only when it has a value.
        if (effects != null && (effects.HslHue.HasValue || effects.HslSaturation.HasValue || effects.HslLuminance.HasValue))
        {
            writer.StartElement(ResourceStrings.GetString(-1865414884));
            if (effects.HslHue.HasValue)
                writer.WriteAttribute(ResourceStrings.GetString(-1865005625), effects.HslHue.Value.ToString());

            if (effects.HslSaturation.HasValue)
                writer.WriteAttribute(ResourceStrings.GetString(-1865323373), effects.HslSaturation.Value.ToString());

            if (effects.HslLuminance.HasValue)
                writer.WriteAttribute(ResourceStrings.GetString(-1865005760), effects.HslLuminance.Value.ToString());

            writer.EndElement();
        }
        else
        {
            writer.WriteRawContent(context?.GetEffectElements()[ResourceStrings.GetString(-1865414884)]);
        }

        // Both luminance attributes are written as percentages, and an unset one becomes 0.
        if (effects != null && (effects.LumBrightness.HasValue || effects.LumContrast.HasValue))
        {
            writer.StartElement(ResourceStrings.GetString(-1865005760));
            writer.WriteAttribute(ResourceStrings.GetString(-1865005677), ValueConverters.FormatPercentage(effects.LumBrightness.GetValueOrDefault()));
            writer.WriteAttribute(ResourceStrings.GetString(-1865005690), ValueConverters.FormatPercentage(effects.LumContrast.GetValueOrDefault()));
            writer.EndElement();
        }
        else
        {
            writer.WriteRawContent(context?.GetEffectElements()[ResourceStrings.GetString(-1865005760)]);
        }

        if (effects != null && (effects.TintHue.HasValue || effects.TintSaturation.HasValue))
        {
            writer.StartElement(ResourceStrings.GetString(-1865005733));
            // The tint hue fraction is multiplied by 21600000 and rounded, so 0.25 becomes
            // 5400000; saturation is written as a percentage.
            if (effects.TintHue.HasValue)
                writer.WriteAttribute(ResourceStrings.GetString(-1865005625), Math.Round(effects.TintHue.Value * 21600000d).ToString());
            if (effects.TintSaturation.HasValue)
                writer.WriteAttribute(ResourceStrings.GetString(-1865005642), ValueConverters.FormatPercentage(effects.TintSaturation.Value));
            writer.EndElement();
        }
        else
        {
            writer.WriteRawContent(context?.GetEffectElements()[ResourceStrings.GetString(-1865005733)]);
        }
    }

    /// <summary>
    /// The extension list is written only if the context has preserved extensions, the picture is
    /// an SVG, or the owner is a Picture with an online video.
    /// </summary>
    private void WriteBlipExtensions(XmlContentWriter writer, Content content, PictureContext context, bool isSvg, Element owner)
    {
        OnlineVideo onlineVideo = (owner as Picture)?.OnlineVideo;

        if (context?.GetExtensions() == null && !isSvg && onlineVideo == null)
            return;

        writer.StartElement(ResourceStrings.GetString(-1865008128));

        // Preserved extensions are replayed first, then the SVG extension, then the video
        // extension, which fixes their order inside the list.
        if (context?.GetExtensions() != null)
            foreach (string extension in context.GetExtensions())
                writer.WriteRawContent(extension);

        if (isSvg && content != null)
            WriteSvgExtension(writer, content, owner);

        if (onlineVideo != null)
            WriteVideoExtension(writer, onlineVideo);

        writer.EndElement();
    }

    /// <summary>
    /// Writes an extension element with a constant uri attribute, and inside it an element that
    /// declares its own namespace and references the SVG content by relationship id, using the
    /// linked attribute name when the content has a Link.
    /// </summary>
    private void WriteSvgExtension(XmlContentWriter writer, Content content, Element owner)
    {
        writer.StartElement(ResourceStrings.GetString(-1865008015));
        writer.WriteAttribute(ResourceStrings.GetString(-1865409593), ResourceStrings.GetString(-1865008027));
        writer.StartElement(ResourceStrings.GetString(-1865008056));
        writer.WriteNamespaceDeclaration(ResourceStrings.GetString(-1865007963), ResourceStrings.GetString(-1865007958));
        writer.WriteAttribute(!string.IsNullOrEmpty(content.Link) ? ResourceStrings.GetString(-1865005475) : ResourceStrings.GetString(-1865005461),
            Context.GetRelationshipId(content, owner));
        writer.EndElement();
        writer.EndElement();
    }

    /// <summary>
    /// Embedded HTML is written only when non-empty and width and height only when positive, so a
    /// video with none of them yields an empty inner element.
    /// </summary>
    private static void WriteVideoExtension(XmlContentWriter writer, OnlineVideo onlineVideo)
    {
        // Write online video
        writer.StartElement(ResourceStrings.GetString(-1865008015));
        writer.WriteAttribute(ResourceStrings.GetString(-1865409593), ResourceStrings.GetString(-1865005619));
        writer.StartElement(ResourceStrings.GetString(-1865007894));
        writer.WriteNamespaceDeclaration(ResourceStrings.GetString(-1865007932), ResourceStrings.GetString(-1865007927));

        if (!string.IsNullOrEmpty(onlineVideo.EmbeddedHtml))
            writer.WriteAttribute(ResourceStrings.GetString(-1865006170), onlineVideo.EmbeddedHtml);
        if (onlineVideo.Width > 0)
            writer.WriteAttribute(ResourceStrings.GetString(-1865225572), onlineVideo.Width);
        if (onlineVideo.Height > 0)
            writer.WriteAttribute(ResourceStrings.GetString(-1865222999), onlineVideo.Height);

        writer.EndElement();
        writer.EndElement();
    }

    /// <summary>
    /// Rotation in degrees is multiplied by 60000 and rounded, so 45 becomes 2700000; the flip
    /// attributes appear only when true.
    /// </summary>
    private static void WriteTransform(XmlContentWriter writer, Transform transform, Size2D offset, Size size,
        PageMargins2 childBounds, string name)
    {
        writer.StartElement(name);

        if (transform.Rotation != 0d)
            writer.WriteAttribute(ResourceStrings.GetString(-1865006064), (int)Math.Round(transform.Rotation * 60000d));

        if (transform.FlipHorizontal)
            writer.WriteAttribute(ResourceStrings.GetString(-1865006074), transform.FlipHorizontal);

        if (transform.FlipVertical)
            writer.WriteAttribute(ResourceStrings.GetString(-1865006070), transform.FlipVertical);

        // The offset Size2D supplies x from Width() and y from Height(), and WritePoint converts
        // both from points.
        WritePoint(writer, ResourceStrings.GetString(-1865010305), offset.Width(), offset.Height());
        WriteExtent(writer, ResourceStrings.GetString(-1865008015), size);

        // Only groups pass child bounds. The point is built from GetTop and GetRight and the
        // extent from GetBottom and GetLeft of the PageMargins2 value.
        if (childBounds != null)
        {
            WritePoint(writer, ResourceStrings.GetString(-1865010333), childBounds.GetTop(), childBounds.GetRight());
            WriteExtent(writer, ResourceStrings.GetString(-1865010347), childBounds.GetBottom(), childBounds.GetLeft());
        }

        writer.EndElement();
    }

    private static void WritePoint(XmlContentWriter writer, string name, double x, double y)
    {
        writer.StartElement(name);
        writer.WriteAttribute(ResourceStrings.GetString(-1865225479), ValueConverters.PointsToEmu(x));
        writer.WriteAttribute(ResourceStrings.GetString(-1865225530), ValueConverters.PointsToEmu(y));
        writer.EndElement();
    }

    /// <summary>
    /// Custom shapes write their own geometry and every other shape type writes a preset geometry;
    /// the two are never both written.
    /// </summary>
    private static void WriteGeometry(XmlContentWriter writer, Shape shape)
    {
        if (shape.ShapeType == ShapeType.Custom)
        {
            WriteCustomGeometry(writer, shape);
            return;
        }

        WritePresetGeometry(writer, shape);
    }

    /// <summary>
    /// The preset element carries the formatted shape type, and its adjust values are written
    /// inside it by ValueConverters.WriteCustomProperties.
    /// </summary>
    private static void WritePresetGeometry(XmlContentWriter writer, Shape shape)
    {
        writer.StartElement(ResourceStrings.GetString(-1865010361));
        writer.WriteAttribute(ResourceStrings.GetString(-1865005994), ValueConverters.FormatShapeType(shape.ShapeType));
        ValueConverters.WriteCustomProperties(writer, shape.AdjustValues);
        writer.EndElement();
    }

    private static void WriteCustomGeometry(XmlContentWriter writer, Shape shape)
    {
        writer.StartElement(ResourceStrings.GetString(-1865010250));
        // CustomGeometryWriter writes into the result of writer.ToResult(), between the Start and
        // End calls of this element.
        CustomGeometryWriter.Write(writer.ToResult(), shape.CustomGeometry);
        writer.EndElement();
    }

    /// <summary>
    /// Writes one fill element for the brush kind. Empty and Group kinds write fixed empty
    /// elements; a Preserved brush writes its raw content only when its data carries the Sentinel
    /// context, and otherwise nothing.
    /// </summary>
    private void WriteFill(XmlContentWriter writer, Brush fill)
    {
        switch (fill.GetKind())
        {
            case BrushKind.Empty:
                writer.WriteEmptyElement(ResourceStrings.GetString(-1865010267));
                return;
            case BrushKind.Group:
                writer.WriteEmptyElement(ResourceStrings.GetString(-1865010282));
                return;
            case BrushKind.Preserved:
                var preserved = ((PreservedBrush)fill).GetBrushData() as QueryParameters;
                if (preserved != null && preserved.GetContext() == ValueConverters.Sentinel)
                    writer.WriteRawContent(preserved[string.Empty]);
                return;
            case BrushKind.SolidColor:
                WriteSolidFill(writer, (SolidColorBrush)fill);
                return;
            case BrushKind.Picture:
                // Picture fills get a new PictureContext, so they have no preserved effects or
                // extensions to replay.
                WriteBlipFill(writer, (PictureBrush)fill, new PictureContext(), false);
                return;
            case BrushKind.Pattern:
                WritePatternFill(writer, (PatternBrush)fill);
                return;
            case BrushKind.Gradient:
                WriteGradientFill(writer, (GradientBrush)fill);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Maps each listed dash type to a resource; any other value writes no dash element.
    /// </summary>
    private static void WritePresetDash(XmlContentWriter writer, PenDashType dashType)
    {
        string value;
        switch (dashType)
        {
            case PenDashType.Solid:
                value = ResourceStrings.GetString(-1865404965);
                break;
            case PenDashType.Dash:
                value = ResourceStrings.GetString(-1864960751);
                break;
            case PenDashType.DashDot:
                value = ResourceStrings.GetString(-1865008281);
                break;
            case PenDashType.Dot:
                value = ResourceStrings.GetString(-1865008293);
                break;
            case PenDashType.LargeDash:
                value = ResourceStrings.GetString(-1865008319);
                break;
            case PenDashType.LargeDashDot:
                value = ResourceStrings.GetString(-1865008217);
                break;
            case PenDashType.LargeDashDotDot:
                value = ResourceStrings.GetString(-1865008233);
                break;
            case PenDashType.SystemDash:
                value = ResourceStrings.GetString(-1865008279);
                break;
            case PenDashType.SystemDashDot:
                value = ResourceStrings.GetString(-1865008252);
                break;
            case PenDashType.SystemDashDotDot:
                value = ResourceStrings.GetString(-1865008141);
                break;
            case PenDashType.SystemDot:
                value = ResourceStrings.GetString(-1865008204);
                break;
            default:
                value = null;
                break;
        }

        if (value == null)
            return;

        writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865010298), ResourceStrings.GetString(-1865397158), value);
    }

    /// <summary>
    /// A SolidColorBrush with an empty color writes nothing at all, not even a no-fill element.
    /// </summary>
    private static void WriteSolidFill(XmlContentWriter writer, SolidColorBrush brush)
    {
        if (brush.Color.IsEmpty)
            return;

        writer.StartElement(ResourceStrings.GetString(-1865010187));
        WriteColor(writer, brush.Color);
        writer.EndElement();
    }

    private static void WritePatternFill(XmlContentWriter writer, PatternBrush brush)
    {
        // Empty pattern brushes, a missing pattern type and Nil all write the no-fill element.
        if (brush.IsEmpty)
        {
            writer.WriteEmptyElement(ResourceStrings.GetString(-1865010267));
            return;
        }

        PatternBrushType? patternType = brush.PatternType;
        if (!patternType.HasValue || patternType.Value == PatternBrushType.Nil)
        {
            writer.WriteEmptyElement(ResourceStrings.GetString(-1865010267));
            return;
        }

        switch (patternType.Value)
        {
            // Clear reduces to a solid fill in the background color and Solid to one in the
            // foreground color, so neither writes a pattern element.
            case PatternBrushType.Clear:
                WriteSolidFill(writer, new SolidColorBrush { Color = brush.BackgroundColor });
                return;
            case PatternBrushType.Solid:
                WriteSolidFill(writer, new SolidColorBrush { Color = brush.ForegroundColor });
                return;
        }

        writer.StartElement(ResourceStrings.GetString(-1865010205));
        // The pattern type is cast to PatternKind and turned into its XML value by EnumParser.
        writer.WriteAttribute(ResourceStrings.GetString(-1865005994), EnumParser.ToXmlValue((PatternKind)brush.PatternType.Value));

        writer.StartElement(ResourceStrings.GetString(-1865010222));
        WriteColor(writer, brush.ForegroundColor);
        writer.EndElement();

        writer.StartElement(ResourceStrings.GetString(-1865010236));
        WriteColor(writer, brush.BackgroundColor);
        writer.EndElement();

        writer.EndElement();
    }

    /// <summary>
    /// The gradient element's attributes come first, then the stops, then the linear or path child,
    /// then the tile rectangle.
    /// </summary>
    private static void WriteGradientFill(XmlContentWriter writer, GradientBrush brush)
    {
        writer.StartElement(ResourceStrings.GetString(-1865010634));
        writer.WriteAttribute(ResourceStrings.GetString(-1865412582), ValueConverter2.Format(brush.GetFillData()));
        writer.WriteAttribute(ResourceStrings.GetString(-1865005090), brush.RotateWithShape);

        WriteGradientStops(writer, brush.Stops);

        // Only the default GradientBrushType value writes a linear child; every other type writes
        // a path child.
        if (brush.GradientType == default(GradientBrushType))
            WriteLinearGradient(writer, brush);
        else
            WritePathGradient(writer, brush);

        WriteRelativeRectangle(writer, ResourceStrings.GetString(-1865010651), brush.TileRectangle);

        writer.EndElement();
    }

    private static void WriteGradientStops(XmlContentWriter writer, GradientStopCollection stops)
    {
        writer.StartElement(ResourceStrings.GetString(-1865010668));

        // Stops are written in collection order, each with its position as a percentage and its
        // color.
        foreach (GradientStop stop in stops)
        {
            writer.StartElement(ResourceStrings.GetString(-1865010682));
            writer.WriteAttribute(ResourceStrings.GetString(-1865404667), ValueConverters.FormatPercentage(stop.Position));
            WriteColor(writer, stop.Color);
            writer.EndElement();
        }

        writer.EndElement();
    }

    private static void WriteLinearGradient(XmlContentWriter writer, GradientBrush brush)
    {
        writer.StartElement(ResourceStrings.GetString(-1865010677));
        // The angle fraction is multiplied by 360 before being passed to
        // TimeOffsetConverter.FromDecimalMinutes, so 0.25 passes 90.
        writer.WriteAttribute(ResourceStrings.GetString(-1865311838), TimeOffsetConverter.FromDecimalMinutes(brush.Angle * 360d));
        writer.WriteAttribute(ResourceStrings.GetString(-1865005950), brush.Scaled);
        writer.EndElement();
    }

    private static void WritePathGradient(XmlContentWriter writer, GradientBrush brush)
    {
        writer.StartElement(ResourceStrings.GetString(-1865010561));

        string path;
        // Radial and Path have their own resources; any other type falls back to a third one.
        switch (brush.GradientType)
        {
            case GradientBrushType.Radial:
                path = ResourceStrings.GetString(-1865339023);
                break;
            case GradientBrushType.Path:
                path = ResourceStrings.GetString(-1865409071);
                break;
            default:
                path = ResourceStrings.GetString(-1865374129);
                break;
        }
        writer.WriteAttribute(ResourceStrings.GetString(-1865257199), path);

        // The fill rectangle goes inside the path element, and zero sides are omitted from it.
        WriteRelativeRectangle(writer, ResourceStrings.GetString(-1865010590), brush.FillRectangle);

        writer.EndElement();
    }

    /// <summary>
    /// Sides are written in left, top, right, bottom order and zero sides are left out, so an
    /// all-zero rectangle gives an empty element.
    /// </summary>
    private static void WriteRelativeRectangle(XmlContentWriter writer, string name, RelativeRectangle rect)
    {
        writer.StartElement(name);
        WritePercentageAttribute(writer, ResourceStrings.GetString(-1865225443), rect.Left);
        WritePercentageAttribute(writer, ResourceStrings.GetString(-1865225611), rect.Top);
        WritePercentageAttribute(writer, ResourceStrings.GetString(-1865225269), rect.Right);
        WritePercentageAttribute(writer, ResourceStrings.GetString(-1865222661), rect.Bottom);
        writer.EndElement();
    }

    private static void WritePercentageAttribute(XmlContentWriter writer, string name, double value)
    {
        // Zero is treated as the default and omitted; any other value, negative ones included, is
        // written as a percentage.
        if (value != 0d)
            writer.WriteAttribute(name, ValueConverters.FormatPercentage(value));
    }

    private static void WriteEmuAttribute(XmlContentWriter writer, string name, double value)
    {
        // Like WritePercentageAttribute, but converts the point value to EMU; zero is omitted.
        if (value != 0d)
            writer.WriteAttribute(name, ValueConverters.PointsToEmu(value));
    }

    private void WriteOutline(XmlContentWriter writer, Pen pen, ArrowCap startArrow, ArrowCap endArrow)
    {
        // An empty pen writes nothing, so the shape gets no outline element at all.
        if (pen.IsEmptyPen())
            return;

        writer.StartElement(ResourceStrings.GetString(-1865010593));

        // Width is written in EMU only when non-zero, and the compound type only when it is not
        // the default.
        if (pen.Width != 0d)
            writer.WriteAttribute(ResourceStrings.GetString(-1865225572), ValueConverters.PointsToEmu(pen.Width));

        if (pen.CompoundType != default(PenCompoundType))
            writer.WriteAttribute(ResourceStrings.GetString(-1865005848), ValueConverters.FormatPenCompoundType(pen.CompoundType));

        // Preserved pen data is honoured only when it carries the Sentinel context; its prefixed
        // entries become attributes and must be written before the fill child starts.
        var preserved = pen.GetPreservedData() as QueryParameters;
        if (preserved != null && preserved.GetContext() != ValueConverters.Sentinel)
            preserved = null;

        if (preserved != null)
            foreach (KeyValuePair<string, string> attribute in preserved.EnumerateWithPrefix(ResourceStrings.GetString(-1865005248)))
                writer.WriteAttribute(attribute.Key, attribute.Value);

        // The pen fill goes through the same WriteFill dispatch as shape fills.
        WriteFill(writer, pen.Fill);
        WritePresetDash(writer, pen.DashType);

        // Round and Bevel write empty elements and Miter an element with an optional limit; any
        // other join type writes no join element.
        switch (pen.JoinType)
        {
            case PenJoinType.Round:
                writer.WriteEmptyElement(ResourceStrings.GetString(-1865010620));
                break;
            case PenJoinType.Bevel:
                writer.WriteEmptyElement(ResourceStrings.GetString(-1865010506));
                break;
            case PenJoinType.Miter:
                writer.StartElement(ResourceStrings.GetString(-1865010504));
                // A NaN miter limit leaves the limit attribute out.
                if (!double.IsNaN(pen.GetMiterLimit()))
                    writer.WriteAttribute(ResourceStrings.GetString(-1865008373), ValueConverters.FormatPercentage(pen.GetMiterLimit()));
                writer.EndElement();
                break;
        }

        // Head and tail ends are written in that order, each skipped when its ArrowCap is null.
        WriteLineEnd(writer, startArrow, ResourceStrings.GetString(-1865010518));
        WriteLineEnd(writer, endArrow, ResourceStrings.GetString(-1865010534));

        // Two preserved children are appended after the line ends, just before the outline element
        // closes.
        if (preserved != null)
            preserved.AppendValues(writer, new string[] { ResourceStrings.GetString(-1865010550), ResourceStrings.GetString(-1865006933) });

        writer.EndElement();
    }

    private static void WriteLineEnd(XmlContentWriter writer, ArrowCap arrow, string name)
    {
        if (arrow == null)
            return;

        writer.StartElement(name);
        // Shape, length and size attributes are each formatted by their own ValueConverters
        // method.
        writer.WriteAttribute(ResourceStrings.GetString(-1865214328), ValueConverters.FormatLineEndShape(arrow.GetShape()));
        writer.WriteAttribute(ResourceStrings.GetString(-1865008271), ValueConverters.FormatArrowLength(arrow.GetLength()));
        writer.WriteAttribute(ResourceStrings.GetString(-1865225572), ValueConverters.FormatLineEndLength(arrow.GetSize()));
        writer.EndElement();
    }

    private static void WriteColor(XmlContentWriter writer, Color color)
    {
        writer.StartElement(ResourceStrings.GetString(-1865010437));
        // The color value comes from DocumentEnumMapper.FormatColor with its flag set to false;
        // transparency is written separately by WriteAlpha.
        writer.WriteAttribute(ResourceStrings.GetString(-1865397158), DocumentEnumMapper.FormatColor(color, false));
        WriteAlpha(writer, color);
        writer.EndElement();
    }

    private static void WriteAlpha(XmlContentWriter writer, Color color)
    {
        // Write alpha only if it's needed.
        if (color.GetAlpha() != 255)
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865010453), ResourceStrings.GetString(-1865397158),
                (int)Math.Round(color.GetAlpha() * 100000d / 255d));
    }

    /// <summary>
    /// A child group writes a non-visual wrapper holding its doc properties; a top-level group
    /// opens a different element, because its doc properties were already written in the anchor.
    /// </summary>
    private void WriteGroup(XmlContentWriter writer, Group group, WriterContext context, bool isChild)
    {
        // Non-visual group shape properties.
        if (isChild)
        {
            writer.StartElement(ResourceStrings.GetString(-1865010467));
            WriteDocProperties(writer, ResourceStrings.GetString(-1865010483), ElementType.Group,
                group.HasCustomMetadata() ? group.Metadata : null, context, null, null);
        }
        else
        {
            writer.StartElement(ResourceStrings.GetString(-1865010883));
        }

        // An empty element follows the group's properties head, then the group properties, then
        // each child written recursively with isChild true.
        writer.WriteEmptyElement(ResourceStrings.GetString(-1865010897));
        WriteGroupProperties(writer, group, context, isChild);

        foreach (DrawingElement child in group.GetChildren())
            WriteElement(writer, child, true);

        writer.EndElement();
    }

    /// <summary>
    /// Offsets are chosen as in WriteShapeProperties, and the transform also receives the bounds
    /// computed from the group's children.
    /// </summary>
    private void WriteGroupProperties(XmlContentWriter writer, Group group, WriterContext context, bool isChild)
    {
        writer.StartElement(ResourceStrings.GetString(-1865010918));

        Size2D position;
        if (isChild && group.Layout is FloatingLayout floatingLayout)
            position = new Size2D(floatingLayout.HorizontalPosition.Value, floatingLayout.VerticalPosition.Value);
        else
            position = new Size2D(0d, 0d);

        WriteTransform(writer, group.Layout.Transform, position, group.Layout.Size,
            group.GetChildren().GetChildBounds(), ResourceStrings.GetString(-1865007432));

        // Write group fill.
        WriteFill(writer, group.Fill);

        // Write additional attributes
        foreach (KeyValuePair<string, string> attribute in context.Attributes.EnumerateWithPrefix(ResourceStrings.GetString(-1865005306)))
            writer.WriteRawContent(attribute.Value);

        writer.EndElement();
    }

    /// <summary>
    /// Dispatches one drawing element. A PreservedDrawingElement writes its stored string verbatim,
    /// or nothing when the data is not a string.
    /// </summary>
    private void WriteElement(XmlContentWriter writer, DrawingElement element, bool isChild)
    {
        if (element is PreservedDrawingElement)
        {
            if (element.GetPreservedData() is string xml)
                writer.WriteRawContent(xml);

            return;
        }

        // Each element gets its own WriterContext, so child elements read their own preserved
        // attributes rather than their parent's.
        var context = new WriterContext(element.GetPreservedData() as QueryParameters);

        // Shapes and text boxes share WriteShape, and any element type not listed writes nothing.
        switch (element.ElementType)
        {
            case ElementType.Shape:
            case ElementType.TextBox:
                WriteShape(writer, (Shape)element, context, isChild);
                return;
            case ElementType.Picture:
                WritePicture(writer, (Picture)element, context, isChild);
                return;
            case ElementType.Group:
                WriteGroup(writer, (Group)element, context, isChild);
                return;
            case ElementType.Chart:
                WriteChart(writer, (Chart)element);
                return;
            case ElementType.Canvas:
                WriteCanvas(writer, (Canvas)element, context);
                return;
        }
    }

    /// <summary>
    /// A chart is written as an empty reference element with two constant attributes and a
    /// relationship id from Context.GetChartRelationshipId.
    /// </summary>
    private void WriteChart(XmlContentWriter writer, Chart chart)
    {
        writer.StartElement(ResourceStrings.GetString(-1865010936));
        writer.WriteAttribute(ResourceStrings.GetString(-1865010822), ResourceStrings.GetString(-1865003282));
        writer.WriteAttribute(ResourceStrings.GetString(-1865010836), ResourceStrings.GetString(-1865399956));
        writer.WriteAttribute(ResourceStrings.GetString(-1864994192), Context.GetChartRelationshipId(chart));
        writer.EndElement();
    }

    /// <summary>
    /// The background and outline are written before the children, and each child is written with
    /// isChild true.
    /// </summary>
    private void WriteCanvas(XmlContentWriter writer, Canvas canvas, WriterContext context)
    {
        writer.StartElement(ResourceStrings.GetString(-1865010850));

        WriteCanvasBackground(writer, canvas, context);
        WriteCanvasOutline(writer, canvas, context);

        // Write children
        foreach (DrawingElement child in canvas.GetDrawingCollection())
            WriteElement(writer, child, true);

        writer.EndElement();
    }

    private void WriteCanvasBackground(XmlContentWriter writer, Canvas canvas, WriterContext context)
    {
        writer.StartElement(ResourceStrings.GetString(-1865010880));

        // Fill.
        if (canvas.Fill.GetKind() != default(BrushKind))
            WriteFill(writer, canvas.Fill);

        // Write additional attributes
        foreach (KeyValuePair<string, string> attribute in context.Attributes.EnumerateWithPrefix(ResourceStrings.GetString(-1865008620)))
            writer.WriteRawContent(attribute.Value);

        writer.EndElement();
    }

    private void WriteCanvasOutline(XmlContentWriter writer, Canvas canvas, WriterContext context)
    {
        writer.StartElement(ResourceStrings.GetString(-1865010765));

        // The outline is written only when the outline fill kind is not the default; this method
        // replays the same prefixed preserved entries as WriteCanvasBackground.
        if (canvas.Outline.Fill.GetKind() != default(BrushKind))
            WriteOutline(writer, canvas.Outline, canvas.GetStartArrow(), canvas.GetEndArrow());

        // Write additional attributes
        foreach (KeyValuePair<string, string> attribute in context.Attributes.EnumerateWithPrefix(ResourceStrings.GetString(-1865008620)))
            writer.WriteRawContent(attribute.Value);

        writer.EndElement();
    }

    /// <summary>
    /// The three style references are written from the second, first and third components in that
    /// order, and the font reference follows them.
    /// </summary>
    private static void WriteShapeStyle(XmlContentWriter writer, ColorSnapshot style)
    {
        writer.StartElement(ResourceStrings.GetString(-1865010781));
        WriteStyleReference(writer, style.GetSecondComponent(), ResourceStrings.GetString(-1865010797));
        WriteStyleReference(writer, style.GetFirstComponent(), ResourceStrings.GetString(-1865010811));
        WriteStyleReference(writer, style.GetThirdComponent(), ResourceStrings.GetString(-1865010699));
        WriteFontReference(writer, style.GetAlphaValue());
        writer.EndElement();
    }

    private static void WriteStyleReference(XmlContentWriter writer, ColoredIndex reference, string name)
    {
        writer.StartElement(name);
        // Each reference writes its index as an attribute and its color as a child element.
        writer.WriteAttribute(ResourceStrings.GetString(-1865008571), reference.GetIndex());
        WriteColor(writer, reference.GetColor());
        writer.EndElement();
    }

    private static void WriteFontReference(XmlContentWriter writer, ShapeFontStyle font)
    {
        writer.StartElement(ResourceStrings.GetString(-1865010717));
        // The font reference attribute is formatted by ValueConverter2, and its color child is
        // written only when a color is present.
        writer.WriteAttribute(ResourceStrings.GetString(-1865008571), ValueConverter2.Format(font.FontReference()));
        if (font.Color().HasValue)
            WriteColor(writer, font.Color().Value);
        writer.EndElement();
    }

    /// <summary>
    /// Wraps an element's preserved QueryParameters so that every lookup has a non-null Attributes
    /// object to read from.
    /// </summary>
    private sealed class WriterContext
    {
        /// <summary>
        /// Either the Sentinel-tagged preserved parameters or the shared empty instance, never
        /// null.
        /// </summary>
        public readonly QueryParameters Attributes;

        public WriterContext(QueryParameters attributes)
        {
            // Parameters that are null or not tagged with the Sentinel context are replaced by the
            // empty instance, so stray preserved data is never replayed.
            Attributes = attributes != null && attributes.GetContext() == ValueConverters.Sentinel
                ? attributes
                : EmptyAttributes;
        }

        /// <summary>
        /// One shared empty QueryParameters serves every context that lacks usable preserved data.
        /// </summary>
        private static readonly QueryParameters EmptyAttributes = new QueryParameters();

        /// <summary>
        /// Preserved shape text has priority. Otherwise a shape with a text style gets one default
        /// resource, a non-custom shape another, and an unstyled custom shape null, which makes
        /// WriteShape write nothing.
        /// </summary>
        public string GetShapeText(Shape shape)
        {
            string text = Attributes[ResourceStrings.GetString(-1865006254)];
            if (!string.IsNullOrEmpty(text))
                return text;

            if (shape.HasTextStyle())
                return ResourceStrings.GetString(-1865008451);

            if (shape.ShapeType != ShapeType.Custom)
                return ResourceStrings.GetString(-1865008653);

            return null;
        }
    }
}
