/*
 * Writes each page of a document as text: a numbered header starting at 1, the page content from
 * the document itself, and a separator line after every page, then the builder's tables.
 * prettyFormat picks ResourceIndexer or NoMatchResolver as the builder, and a non-null indent
 * picks StringMatcher, which is not given the StreamWriter, over WriterSink.
 */
using System.Diagnostics;
using System.IO;
using System.Text;

sealed class PageWriter : PdfWriterBase2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected readonly PageState context;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool prettyFormat;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string indent;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool indentPageNumber;

    public PageWriter(PageState context, bool prettyFormat, string indent, bool indentPageNumber)
    {
        this.context = context;
        this.prettyFormat = prettyFormat;
        this.indent = indent;
        this.indentPageNumber = indentPageNumber;
    }
    public void Write(IDocumentModel document, string filePath, Stream stream)
    {
        PdfSourceGroup builder;
        if (!prettyFormat)
            builder = new NoMatchResolver();
        else
            builder = new ResourceIndexer();
        // leaveOpen is true, so the caller's stream stays open after the writer is disposed; the
        // buffer is 4096 chars.
        using (StreamWriter writer = new StreamWriter(stream, UTF8Encoding.UTF8, 1 << 12, true))
        {
            ObjectWriter pdfOperationWriter;
            if (indent != null)
                pdfOperationWriter = new StringMatcher(builder, indent, indentPageNumber);
            else
                pdfOperationWriter = new WriterSink(builder, writer);
            for (int i = 0; i < document.PageCount; i++)
            {
                pdfOperationWriter.Write(ResourceStrings.ResolveString(1898173329)).Write(i + 1).WriteLine();
                WritePage(document, pdfOperationWriter, i, context);
                // The separator goes between pages, and the line after the loop adds it after the
                // last page. For example, 2 pages give header, page, separator, header, page,
                // separator; 0 pages give only a separator.
                if (i != document.PageCount - 1)
                    pdfOperationWriter.WriteLine(ResourceStrings.ResolveString(1898173317));
            }
            pdfOperationWriter.WriteLine(ResourceStrings.ResolveString(1898173317));
            builder.SerializeTables(pdfOperationWriter);
        }
    }
    private static void WritePage(IDocumentModel document, ObjectWriter pdfOperationWriter, int index, object context)
    {
        document.SetPageProperty(index, pdfOperationWriter, context);
    }
}
