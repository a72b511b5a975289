/*
 * Converts a binary Word document read from a stream into an XML-based package written through
 * StreamWrapper3. The stream overload parses the input and classifies it with GetDocumentType from
 * the template flag and the presence of macro data. It then creates a writer for that type and
 * hands both to the main SaveDocument. That method builds one DocxWriterContext shared by every
 * part writer, runs the macro writers only for macro-enabled modes, writes property sets whose
 * GUIDs match, then runs the remaining writers in a fixed order. ChangeExtension swaps a path's
 * extension for the one belonging to a given type.
 */
using System;
using System.Xml;

internal sealed class DocumentWriter6 {
    /// <summary>
    /// The FIB template flag chooses template or document, and a non-null, non-empty macro list
    /// turns either into its macro-enabled form; for example, fDot true with two macro entries
    /// gives MacroEnabledTemplate, and fDot false with a null list gives Document.
    /// </summary>
    public static bfa.bfb GetDocumentType(External.Office.Doc.WordDocument document) {
        var type = bfa.bfb.Document;

        if (document.FIB.fDot) {
            if (document.CommandTable.MacroDatas != null && document.CommandTable.MacroDatas.Count > 0) {
                type = bfa.bfb.MacroEnabledTemplate;
            } else {
                type = bfa.bfb.Template;
            }
        } else if (document.CommandTable.MacroDatas != null && document.CommandTable.MacroDatas.Count > 0) {
            type = bfa.bfb.MacroEnabledDocument;
        } else {
            type = bfa.bfb.Document;
        }
        return type;
    }

    /// <summary>
    /// Strips whatever extension path has and appends the resource string for type, with unknown
    /// type values falling back to the Document string; "dir/name.doc" loses its four-character
    /// ".doc" before the new extension is added.
    /// </summary>
    public static string ChangeExtension(string path, bfa.bfb type) {
        var extension = ResourceStrings.GetString(-1865399860);

        switch (type) {
            case bfa.bfb.Document:
                extension = ResourceStrings.GetString(-1865399860);
                break;
            case bfa.bfb.MacroEnabledDocument:
                extension = ResourceStrings.GetString(-1865400272);
                break;
            case bfa.bfb.MacroEnabledTemplate:
                extension = ResourceStrings.GetString(-1865400284);
                break;
            case bfa.bfb.Template:
                extension = ResourceStrings.GetString(-1865400280);
                break;
			default:
                extension = ResourceStrings.GetString(-1865399860);
                break;
        }

        // A path with no extension gets the new one appended as is, and a null path yields just
        // the extension, because GetExtension returns null and null concatenates as empty.
        var currentExtension = System.IO.Path.GetExtension(path);

        return !string.IsNullOrEmpty(currentExtension)
            ? path.Substring(0, path.Length - currentExtension.Length) + extension
            : path + extension;
    }

    /// <summary>
    /// The wrapper is disposed when the using block ends, so callers must not reuse it afterwards;
    /// every writer below shares the one context, which is why its XML settings and output are set
    /// before any of them is created.
    /// </summary>
    public static void SaveDocument(External.Office.Doc.WordDocument document, StreamWrapper3 output) {
        var context = new DocxWriterContext(document);

        using (output) {
            // CloseOutput makes each XmlWriter built from these settings close its underlying
            // stream when it is disposed.
            var xmlSettings = new XmlWriterSettings {
                OmitXmlDeclaration = false,
                CloseOutput = true,
                Encoding = System.Text.Encoding.UTF8,
                ConformanceLevel = ConformanceLevel.Document
            };

            context.SetXmlSettings(xmlSettings);

            // The body and glossary writers below take their buffer from context.GetStyles(), so
            // this call has to come before them.
            context.SetStyles(output);
            // The two extra writers run only for the two macro-enabled modes; a plain document or
            // template writer skips them.
            if (output.GetMode() == bfa.bfb.MacroEnabledDocument || output.GetMode() == bfa.bfb.MacroEnabledTemplate) {
                document.Convert<StorageCopier>(new StorageCopier(context));
                document.Convert<oy>(new oy(context));
            }

            // Meta information
            hxo.hxq summaryInfo = (document.SummaryInformation != null && document.SummaryInformation.btmx == new Guid(ResourceStrings.GetString(-1865400292))) ? document.SummaryInformation.btnb : null;
            // Each property set is used only when its GUID equals the expected resource value;
            // otherwise the variable stays null and that set's writer is skipped.
            hxo.hxq documentSummaryInfo = (document.DocumentSummaryInformation != null && document.DocumentSummaryInformation.btmx == new Guid(ResourceStrings.GetString(-1865400209))) ? document.DocumentSummaryInformation.btnb : null;

            if (summaryInfo != null) {
                // Each info writer also receives the other property set, which may be null, so
                // either one can be written when the other is absent.
                summaryInfo.Convert<DocumentInfoXmlWriter>(new DocumentInfoXmlWriter(context.GetXmlSettings(), documentSummaryInfo, output.abio()));
            }

            if (documentSummaryInfo != null) {
                document.DocumentSummaryInformation.btnb.Convert<imo>(new imo(context.GetXmlSettings(), summaryInfo, output.abir()));
            }

            // A third part, taken from btnc, is written when btmz matches another GUID,
            // independently of the two checks above.
            if ((document.DocumentSummaryInformation != null) && (document.DocumentSummaryInformation.btmz == new Guid(ResourceStrings.GetString(-1865214368)))) {
                document.DocumentSummaryInformation.btnc.Convert<PropertiesXmlWriter>(new PropertiesXmlWriter(context.GetXmlSettings(), output.abiu()));
            }

            document.CommandTable.Convert<itl>(new itl(context));
            document.Styles.Convert<dab>(new dab(context, document, output.GetBuffer().cfjd()));
            document.ListTable.Convert<ListTableXmlWriter>(new ListTableXmlWriter(context, document));
            document.FontTable.Convert<hxd>(new hxd(context, output.GetBuffer().cfjg()));
            document.Convert<cnv>(new cnv(context, context.GetStyles().GetBuffer()));
            document.Convert<hga>(new hga(context));
            document.Convert<anb>(new anb(context));
            document.Convert<AnnotationXmlWriter>(new AnnotationXmlWriter(context));

            document.DocumentProperties.Convert<frw>(new frw(context, output.GetBuffer().cfje()));

            // The glossary gets its own body, font and properties writers, all aimed at the
            // buffers under cfjc() rather than the main ones.
            if (document.Glossary != null) {
                document.Glossary.Convert<cnz>(new cnz(context, context.GetStyles().GetBuffer().cfjc()));
                document.Glossary.FontTable.Convert<hxd>(new hxd(context, output.GetBuffer().cfjc().cfjg()));
                document.Glossary.DocumentProperties.Convert<frw>(new frw(context, output.GetBuffer().cfjc().cfje()));
            }
        }
    }

    /// <summary>
    /// Source is disposed in the finally block even when parsing or writing throws; output is
    /// handed to the wrapper, which the inner overload disposes.
    /// </summary>
    public static void SaveDocument(System.IO.Stream input, System.IO.Stream output) {
        var source = new dfx(input);

        try {
            var document = new External.Office.Doc.WordDocument(source);
            // The detected type fixes the writer's mode, which in turn decides whether the macro
            // writers run.
            var type = GetDocumentType(document);
            var writer = StreamWrapper3.Create(output, type);
            SaveDocument(document, writer);
        } finally {
            ((IDisposable)source).Dispose();
        }
    }
}
