/*
 * Chooses how a drawing element is written, as DrawingML, as VML, or as both wrapped so a consumer
 * can pick one. The public overloads all funnel into one private Write, which picks the path from
 * the element's type and query parameters. When an element has no parameters, the static
 * DefaultMode decides; otherwise the format argument decides. The actual markup is produced by
 * DrawingWriter.Write for DrawingML and by DrawingWriter2.WriteDrawingWithLink for VML, so this
 * class only decides order and nesting.
 */
using GemBox.Document;
using GemBox.Document.Drawing;

internal abstract class DrawingElementWriter2 {
    /// <summary>
    /// Static and shared by every caller, so changing it alters output for all later writes that
    /// have no query parameters.
    /// </summary>
    internal static DrawingFormat DefaultMode;
    protected readonly ExportContext2 Context;

    protected DrawingElementWriter2(ExportContext2 a) {
        this.Context = a;
    }

    /// <summary>
    /// Uses DefaultMode as the format argument, with no hyperlink and no name.
    /// </summary>
    public static void Write(XmlContentWriter writer, DrawingElement element, ExportContext2 context) => Write(writer, element, context, DrawingElementWriter2.DefaultMode, null, null);
    public static void Write(XmlContentWriter writer, DrawingElement element, ExportContext2 context, Hyperlink hyperlink, string name) => Write(writer, element, context, DrawingElementWriter2.DefaultMode, hyperlink, name);
    /// <summary>
    /// OLE objects skip format selection entirely and go straight to DrawingWriter2.
    /// </summary>
    public static void Write(XmlContentWriter writer, OleObject element, ExportContext2 context) => DrawingWriter2.WriteOleObject(writer, element, context);
    public static void Write(XmlContentWriter writer, DrawingElement element, ExportContext2 context, DrawingFormat format) => Write(writer, element, context, format, null, null);
    /// <summary>
    /// Shapes that must be VML are settled first; the mode switch follows, and only the parameter
    /// check decides whether DefaultMode or the format argument is used.
    /// </summary>
    static void Write(XmlContentWriter writer, DrawingElement element, ExportContext2 context, DrawingFormat format, Hyperlink hyperlink, string name) {
        QueryParameters parameters = element.GetDetails() as QueryParameters;
        // Unsupported geometry and TextPath shapes are always written as VML, whatever the mode or
        // format.
        if (element is Shape shape && (shape.HasUnsupportedGeometry() || shape.ShapeType == ShapeType.TextPath)) {
            WriteVml(writer, element, context, hyperlink);
            return;
        }
        // Elements without query parameters, or whose parameters carry the sentinel context,
        // follow DefaultMode; an unlisted mode writes nothing.
        if (parameters == null || parameters.GetContext() == ValueConverters.Sentinel) {
            switch (DrawingElementWriter2.DefaultMode) {
                default:
                    return;
                // Pictures, groups and charts get DrawingML only, shapes that require VML get VML
                // only, and every other element gets both forms through WriteAlternateContent.
                case DrawingFormat.DrawingML_VML: {
                    if (element.ElementType == ElementType.Picture || element.ElementType == ElementType.Group || element.ElementType == ElementType.Chart) {
                        WriteDrawingML(writer, element, context, hyperlink, name);
                        return;
                    } else if (element.ElementType == ElementType.Shape && ((Shape)element).RequiresVml()) {
                        WriteVml(writer, element, context, hyperlink);
                        return;
                    }
                    WriteAlternateContent(writer, element, context, hyperlink, name);
                    break;
                }
                case DrawingFormat.DrawingML: {
                    WriteDrawingML(writer, element, context, hyperlink, name);
                    break;
                }
                // Charts are written as DrawingML even in VML mode.
                case DrawingFormat.VML: {
                    if (element.ElementType == ElementType.Chart) {
                        WriteDrawingML(writer, element, context, hyperlink, name);
                        return;
                    }
                    WriteVml(writer, element, context, hyperlink);
                    break;
                }
            }
        } else {
            // With parameters present, DrawingML_VML behaves exactly like VML: charts as
            // DrawingML, everything else as VML, never the two-form wrapper.
            switch (format) {
                default:
                    return;
                case DrawingFormat.DrawingML_VML:
                case DrawingFormat.VML: {
                    if (element.ElementType == ElementType.Chart) {
                        WriteDrawingML(writer, element, context, hyperlink, name);
                        return;
                    }
                    WriteVml(writer, element, context, hyperlink);
                    break;
                }
                case DrawingFormat.DrawingML: {
                    WriteDrawingML(writer, element, context, hyperlink, name);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Writes a wrapper element holding the DrawingML choice first and the VML fallback second; the
    /// two share the same element and hyperlink, and EndElement closes the wrapper only after both.
    /// </summary>
    static void WriteAlternateContent(XmlContentWriter writer, DrawingElement element, ExportContext2 context, Hyperlink hyperlink, string name) {
        writer.StartElement(ResourceStrings.GetString(-1864991609));
        WriteChoice(writer, element, context, hyperlink, name);
        WriteFallback(writer, element, context, hyperlink);
        writer.EndElement();
    }

    static void WriteChoice(XmlContentWriter writer, DrawingElement element, ExportContext2 context, Hyperlink hyperlink, string name) {
        writer.StartElement(ResourceStrings.GetString(-1865010733));
        // The attribute value is the tag name for the element's type, so each choice is labelled
        // by element kind.
        writer.WriteAttribute(ResourceStrings.GetString(-1865010749), ValueConverters.GetElementTagName(element.ElementType));
        WriteDrawingML(writer, element, context, hyperlink, name);
        writer.EndElement();
    }

    static void WriteFallback(XmlContentWriter writer, DrawingElement element, ExportContext2 context, Hyperlink hyperlink) {
        writer.StartElement(ResourceStrings.GetString(-1864991491));
        WriteVml(writer, element, context, hyperlink);
        writer.EndElement();
    }

    static void WriteDrawingML(XmlContentWriter writer, DrawingElement element, ExportContext2 context, Hyperlink hyperlink, string name) => DrawingWriter.Write(writer, element, context, hyperlink, name);
    static void WriteVml(XmlContentWriter writer, DrawingElement element, ExportContext2 context, Hyperlink hyperlink) => DrawingWriter2.WriteDrawingWithLink(writer, element, context, hyperlink);
}
