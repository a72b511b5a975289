/*
 * Writes drawing elements such as floating layouts, pictures, text boxes and other shapes as one
 * markup element. The element's attributes carry position, wrapping, fill, inner margin and
 * outline settings. TryAddGroup and TryAddShape record each group or shape once in the export
 * context under a unique name, then have MarkupHelper write a wrapping element. That element's
 * content callback is held by a small registration object and calls WriteElement with the captured
 * writer, context and element. WriteElement adds attributes in a fixed order (layout,
 * type-specific fill, text box settings, outline). MessageFormatter turns resource templates and
 * arguments into formatted strings.
 */
using System;

internal static partial class DrawingElementWriter {
    /// <summary>
    /// Every attribute is written between the start element at the top and the end element at the
    /// bottom, so new attributes belong between those two calls. One element can match several
    /// blocks: a text box gets fill, margin and outline attributes, and a plain shape gets fill and
    /// outline attributes.
    /// </summary>
    private static void WriteElement(MarkupWriter writer, ExportContext context, GemBox.Document.Drawing.DrawingElement element) {
        writer.WriteStartElement(ResourceStrings.GetString(-1864985915));

        // Only a floating layout produces positioning and wrapping attributes; an element with any
        // other layout skips this block entirely.
        GemBox.Document.FloatingLayout floatingLayout = element.Layout as GemBox.Document.FloatingLayout;
        if (floatingLayout != null) {
            // The wrapping style and wrap-text side go into one TextWrapSettings, so the last four
            // attributes of the chain are all derived from that single object.
            TextWrapSettings wrapSettings = new TextWrapSettings(floatingLayout.WrappingStyle, floatingLayout.WrapText);
            writer.WriteAttribute(ResourceStrings.GetString(-1864985745), DocumentConverters.FormatHorizontalPositionAnchor(floatingLayout.HorizontalPosition.RelativeTo))
                .WriteAttribute(ResourceStrings.GetString(-1864985846), DocumentConverters.FormatHorizontalPositionType(floatingLayout.HorizontalPosition.PositionType))
                .WriteAttribute(ResourceStrings.GetString(-1864985922), DocumentConverters.FormatVerticalPositionAnchor(floatingLayout.VerticalPosition.RelativeTo))
                .WriteAttribute(ResourceStrings.GetString(-1864986041), DocumentConverters.FormatVerticalPositionType(floatingLayout.VerticalPosition.PositionType))
                .WriteAttribute(ResourceStrings.GetString(-1864986061), wrapSettings.Mode)
                .WriteAttribute(ResourceStrings.GetString(-1864986078), wrapSettings.GetSide())
                .WriteAttribute(ResourceStrings.GetString(-1864985963), wrapSettings.GetAllowOverlap())
                .WriteAttribute(ResourceStrings.GetString(-1864985885), wrapSettings.GetWrapKind());
        }

        // Fill handling is a chain: picture first, then text box, then any other shape, so a
        // picture or text box never reaches the general shape fill branch below.
        GemBox.Document.Picture picture = element as GemBox.Document.Picture;
        if (picture != null) {
            if (picture.ShapeType != GemBox.Document.Drawing.ShapeType.Rectangle) {
                // Only non-rectangular pictures get an explicit geometry; the lookup expects the
                // context to already hold a geometry string for this picture.
                string geometry = context.GetPictureGeometries()[picture];
                writer.WriteAttribute(ResourceStrings.GetString(-1864986330), ResourceStrings.GetString(-1864986346))
                    .WriteAttribute(ResourceStrings.GetString(-1864985835), geometry)
                    .WriteAttribute(ResourceStrings.GetString(-1864986343), ResourceStrings.GetString(-1865415797));
            }
            GemBox.Document.Drawing.PictureBrush pictureBrush = picture.Fill as GemBox.Document.Drawing.PictureBrush;
            if (pictureBrush != null) {
                // The crop rectangle is turned into absolute padding against the size measured
                // from the picture's raw bytes, so the same crop on a larger image yields larger
                // padding values.
                GemBox.Document.Size pictureSize = ContentTypeMapper.GetPictureSize(picture.PictureData.PictureContent.Content);
                writer.WriteAttribute(ResourceStrings.GetString(-1864985663), DocumentConverters.FormatPadding(DocumentConverters.ToAbsolutePadding(pictureBrush.GetCropRectangle(), pictureSize)));
            }
        } else {
            GemBox.Document.TextBox textBox = element as GemBox.Document.TextBox;
            if (textBox != null) {
                // A solid fill writes color and opacity, where opacity is alpha over 255: alpha
                // 128 gives about 0.502 and alpha 255 gives 1. A none fill writes fixed resource
                // values for the same two attributes; any other brush kind writes no fill
                // attributes for a text box.
                if (textBox.Fill.GetBrushKind() == BrushKind.SolidColor) {
                    writer.WriteAttribute(ResourceStrings.GetString(-1864975711), DocumentConverters.FormatColor(textBox.Fill.GetColor()))
                        .WriteAttribute(ResourceStrings.GetString(-1864985666), DocumentConverters.FormatPercent(textBox.Fill.GetColor().GetAlpha() / 255d, GemBox.Document.LengthUnit.Point));
                } else if (textBox.Fill.GetBrushKind() == BrushKind.None) {
                    writer.WriteAttribute(ResourceStrings.GetString(-1864975711), ResourceStrings.GetString(-1864986250))
                        .WriteAttribute(ResourceStrings.GetString(-1864985666), ResourceStrings.GetString(-1864986248));
                }
            } else {
                GemBox.Document.Drawing.Shape shape = element as GemBox.Document.Drawing.Shape;
                if (shape != null) {
                    // All three branches write the same first attribute. Solid and none fills also
                    // add color and opacity (alpha over 255 as for text boxes), while any other
                    // brush kind writes only that first attribute, with a different value.
                    if (shape.Fill.GetBrushKind() == BrushKind.SolidColor) {
                        writer.WriteAttribute(ResourceStrings.GetString(-1864986330), ResourceStrings.GetString(-1865404965))
                            .WriteAttribute(ResourceStrings.GetString(-1864985788), DocumentConverters.FormatColor(shape.Fill.GetColor()))
                            .WriteAttribute(ResourceStrings.GetString(-1864985666), DocumentConverters.FormatPercent(shape.Fill.GetColor().GetAlpha() / 255d, GemBox.Document.LengthUnit.Point));
                    } else if (shape.Fill.GetBrushKind() == BrushKind.None) {
                        writer.WriteAttribute(ResourceStrings.GetString(-1864986330), ResourceStrings.GetString(-1865404965))
                            .WriteAttribute(ResourceStrings.GetString(-1864985788), ResourceStrings.GetString(-1864986250))
                            .WriteAttribute(ResourceStrings.GetString(-1864985666), ResourceStrings.GetString(-1864986248));
                    } else {
                        writer.WriteAttribute(ResourceStrings.GetString(-1864986330), ResourceStrings.GetString(-1865193199));
                    }
                }
            }
        }

        GemBox.Document.TextBox formattedTextBox = element as GemBox.Document.TextBox;
        if (formattedTextBox != null) {
            // TextBoxFormat is null-checked here only for the vertical alignment; a missing value
            // simply omits that attribute.
            GemBox.Document.VerticalAlignment? verticalAlignment = formattedTextBox.TextBoxFormat?.VerticalAlignment;
            if (verticalAlignment.HasValue) {
                writer.WriteAttribute(ResourceStrings.GetString(-1864985628), DocumentConverters.FormatVerticalAlignment(verticalAlignment.Value));
            }
            GemBox.Document.Padding margin = formattedTextBox.TextBoxFormat.InternalMargin;
            // Margins are written only when non-empty, as four attributes in top, right, bottom,
            // left order, each converted from points by FormatInches.
            if (!margin.IsEmpty()) {
                writer.WriteAttribute(ResourceStrings.GetString(-1864976020), DocumentConverters.FormatInches(margin.Top, GemBox.Document.LengthUnit.Point))
                    .WriteAttribute(ResourceStrings.GetString(-1864976078), DocumentConverters.FormatInches(margin.Right, GemBox.Document.LengthUnit.Point))
                    .WriteAttribute(ResourceStrings.GetString(-1864976378), DocumentConverters.FormatInches(margin.Bottom, GemBox.Document.LengthUnit.Point))
                    .WriteAttribute(ResourceStrings.GetString(-1864975888), DocumentConverters.FormatInches(margin.Left, GemBox.Document.LengthUnit.Point));
            }
        }

        GemBox.Document.Drawing.Shape outlinedShape = element as GemBox.Document.Drawing.Shape;
        if (outlinedShape != null) {
            // There are three outline cases. A present, non-none, solid outline writes its real
            // width and color. A missing or none outline on anything but a picture writes fixed
            // values. Everything else, such as a non-solid outline or a picture without an
            // outline, writes a single attribute.
            if (outlinedShape.Outline?.IsNone() == false && outlinedShape.Outline.Fill.GetBrushKind() == BrushKind.SolidColor) {
                GemBox.Document.Drawing.Pen outline = outlinedShape.Outline;
                // Pictures and text boxes pack width, a fixed single border style and color into
                // one attribute joined by the same separator string; other shapes get separate
                // attributes, including opacity computed as alpha over 255.
                if (outlinedShape.ElementType == GemBox.Document.ElementType.Picture || outlinedShape.ElementType == GemBox.Document.ElementType.TextBox) {
                    string borderWidth = DocumentConverters.FormatInches(outline.Width, GemBox.Document.LengthUnit.Point);
                    string borderStyle = DocumentConverters.FormatBorderStyle(GemBox.Document.BorderStyle.Single);
                    string borderColor = DocumentConverters.FormatColor(outline.Fill.GetColor());
                    writer.WriteAttribute(ResourceStrings.GetString(-1864975737), $"{borderWidth}{ResourceStrings.GetString(-1865220374)}{borderStyle}{ResourceStrings.GetString(-1865220374)}{borderColor}");
                } else {
                    writer.WriteAttribute(ResourceStrings.GetString(-1864985685), ResourceStrings.GetString(-1865404965))
                        .WriteAttribute(ResourceStrings.GetString(-1864986086), DocumentConverters.FormatInches(outline.Width, GemBox.Document.LengthUnit.Point))
                        .WriteAttribute(ResourceStrings.GetString(-1864985997), DocumentConverters.FormatColor(outline.Fill.GetColor()))
                        .WriteAttribute(ResourceStrings.GetString(-1864985972), DocumentConverters.FormatPercent(outline.Fill.GetColor().GetAlpha() / 255d, GemBox.Document.LengthUnit.Point))
                        .WriteAttribute(ResourceStrings.GetString(-1864986259), ResourceStrings.GetString(-1864986302))
                        .WriteAttribute(ResourceStrings.GetString(-1864986186), ResourceStrings.GetString(-1864986195));
                }
            } else if ((outlinedShape.Outline?.IsNone() ?? true) && outlinedShape.ElementType != GemBox.Document.ElementType.Picture) {
                // The same six attribute names as the solid-outline branch are written here, all
                // with fixed resource values.
                writer.WriteAttribute(ResourceStrings.GetString(-1864985685), ResourceStrings.GetString(-1865404965))
                    .WriteAttribute(ResourceStrings.GetString(-1864986086), ResourceStrings.GetString(-1864986222))
                    .WriteAttribute(ResourceStrings.GetString(-1864985997), ResourceStrings.GetString(-1864986238))
                    .WriteAttribute(ResourceStrings.GetString(-1864985972), ResourceStrings.GetString(-1864986248))
                    .WriteAttribute(ResourceStrings.GetString(-1864986259), ResourceStrings.GetString(-1864986302))
                    .WriteAttribute(ResourceStrings.GetString(-1864986186), ResourceStrings.GetString(-1864986195));
            } else {
                writer.WriteAttribute(ResourceStrings.GetString(-1864985685), ResourceStrings.GetString(-1865193199));
            }
        }

        writer.WriteEndElement();
    }
    /// <summary>
    /// Returns false without writing anything when the group is already in the context's group-name
    /// map; otherwise stores a unique name derived from name and writes the group through a
    /// callback.
    /// </summary>
    public static bool TryAddGroup(MarkupWriter writer, ExportContext context, string name, GemBox.Document.Drawing.Group group) {
        // The registration object captures writer, context and group, so its parameterless
        // RenderElement method can serve as the System.Action the helper invokes.
        DrawingElementWriter.GroupRegistration registration = new DrawingElementWriter.GroupRegistration();
        registration.Writer = writer;
        registration.Context = context;
        registration.Group = group;
        if (registration.Context.GetGroupNames().ContainsKey(registration.Group)) {
            return false;
        }
        // The unique name is recorded before writing, so any later call for the same group returns
        // false, including one made while this group is still being written.
        registration.Context.GetGroupNames()[registration.Group] = registration.Context.CreateUniqueName(name);
        // The wrapping element is written with the name passed in, not the unique name stored in
        // the context.
        MarkupHelper.WriteElementWithActions(registration.Writer, registration.Context, name, ResourceStrings.GetString(-1864980449), ResourceStrings.GetString(-1864977004), new System.Action(registration.RenderElement), null);
        return true;
    }
    /// <summary>
    /// Same flow as TryAddGroup but keyed in the separate shape-name map, so shapes and groups are
    /// tracked independently.
    /// </summary>
    public static bool TryAddShape(MarkupWriter writer, ExportContext context, string name, GemBox.Document.Drawing.Shape shape) {
        DrawingElementWriter.ShapeRegistration registration = new DrawingElementWriter.ShapeRegistration();
        registration.Writer = writer;
        registration.Context = context;
        registration.Shape = shape;
        if (registration.Context.GetShapeNames().ContainsKey(registration.Shape)) {
            return false;
        }
        registration.Context.GetShapeNames()[registration.Shape] = registration.Context.CreateUniqueName(name);
        MarkupHelper.WriteElementWithActions(registration.Writer, registration.Context, name, ResourceStrings.GetString(-1864980449), ResourceStrings.GetString(-1864977004), new System.Action(registration.RenderShape), null);
        return true;
    }
    private sealed partial class GroupRegistration {
        public MarkupWriter Writer;
        public ExportContext Context;
        public GroupRegistration() {
        }
        /// <summary>
        /// Runs when MarkupHelper invokes the content action and writes the group's drawing element
        /// with the captured writer and context.
        /// </summary>
        internal void RenderElement() {
            DrawingElementWriter.WriteElement(Writer, Context, Group);
        }
    }
    private sealed partial class ShapeRegistration {
        public MarkupWriter Writer;
        public ExportContext Context;
        public ShapeRegistration() {
        }
        /// <summary>
        /// Shape counterpart of RenderElement, run as the content action set up by TryAddShape.
        /// </summary>
        internal void RenderShape() {
            DrawingElementWriter.WriteElement(Writer, Context, Shape);
        }
    }
}

/// <summary>
/// Each method looks up its own resource template and passes its one to three arguments to
/// StringFormatter.Format as an object array, in the order given.
/// </summary>
internal abstract class MessageFormatter : StringFormatter {
    protected MessageFormatter() {
    }
    /// <summary>
    /// One-argument form; the argument becomes the array's only element.
    /// </summary>
    public static string FormatMessage1(object arg0) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864959446), new object[]{arg0});
    }
    public static string FormatMessage2(object arg0) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864959384), new object[]{arg0});
    }
    public static string FormatMessage3(object arg0) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864959316), new object[]{arg0});
    }
    /// <summary>
    /// Two-argument form; arg0 and arg1 keep their positions in the array passed to the formatter.
    /// </summary>
    public static string FormatMessage4(object arg0, object arg1) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864959245), new object[]{arg0, arg1});
    }
    public static string FormatMessage5(object arg0, object arg1) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864959287), new object[]{arg0, arg1});
    }
    public static string FormatMessage6(object arg0) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864959717), new object[]{arg0});
    }
    public static string FormatMessage7(object arg0) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864959653), new object[]{arg0});
    }
    public static string FormatMessage8(object arg0) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864959956), new object[]{arg0});
    }
    public static string FormatMessage9(object arg0) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864959752), new object[]{arg0});
    }
    public static string FormatMessage10(object arg0) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864958145), new object[]{arg0});
    }
    public static string FormatMessage11(object arg0, object arg1) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864958069), new object[]{arg0, arg1});
    }
    public static string FormatMessage12(object arg0) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864958410), new object[]{arg0});
    }
    /// <summary>
    /// Three-argument form; arg0 to arg2 fill array slots 0 to 2.
    /// </summary>
    public static string FormatMessage13(object arg0, object arg1, object arg2) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864958444), new object[]{arg0, arg1, arg2});
    }
    public static string FormatMessage14(object arg0, object arg1) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864958236), new object[]{arg0, arg1});
    }
    public static string FormatMessage15(object arg0) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864958596), new object[]{arg0});
    }
    public static string FormatMessage16(object arg0, object arg1) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864958947), new object[]{arg0, arg1});
    }
    public static string FormatMessage17(object arg0, object arg1, object arg2) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864958803), new object[]{arg0, arg1, arg2});
    }
    public static string FormatMessage18(object arg0, object arg1, object arg2) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864958766), new object[]{arg0, arg1, arg2});
    }
    public static string FormatMessage19(object arg0, object arg1) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864961420), new object[]{arg0, arg1});
    }
    public static string FormatMessage20(object arg0, object arg1) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864961392), new object[]{arg0, arg1});
    }
    public static string FormatMessage21(object arg0) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864961304), new object[]{arg0});
    }
    public static string FormatMessage22(object arg0) {
        return StringFormatter.Format(ResourceStrings.GetString(-1864961730), new object[]{arg0});
    }
}
