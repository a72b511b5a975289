/*
 * Serializes a node tree as markup text through an IndentedTextWriter. WriteNode picks a Write
 * overload by node kind, and element writing calls back into WriteNode for each child, so the
 * writer's indent level follows nesting depth. Formatting is on unless the DisableFormatting flag
 * is set. When it is on, children go on their own lines one level deeper. WriteInlineChildren
 * writes an element's children without its tags or any added indentation.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;

internal sealed class XmlNodeWriter2
{
    private readonly IndentedTextWriter _indentedWriter;
    private readonly bool _formatOutput;

    /// <summary>
    /// Each indent level is two spaces, so a node nested three levels deep starts with six spaces.
    /// </summary>
    public XmlNodeWriter2(TextWriter writer, WriterOptions options)
        : this(new IndentedTextWriter(writer, "  ")
        {
            NewLine = Environment.NewLine
        }, options) { }

    public XmlNodeWriter2(IndentedTextWriter writer, WriterOptions options)
    {
        _indentedWriter = writer;
        // A bitwise test, so formatting stays on when other flags are set and turns off only when
        // the DisableFormatting bit is present.
        _formatOutput = (options & WriterOptions.DisableFormatting) == 0;
    }

    private void WriteAttributes(IEnumerable<KeyValuePair<string, string>> attributes)
    {
        foreach (var item in attributes)
        {
            _indentedWriter.Write(' ');
            _indentedWriter.Write(item.Key);

            // An attribute with a null or empty value is written as a bare name, with no equals
            // sign or quotes. Ampersands, double quotes and less-than signs in values are escaped.
            if (!string.IsNullOrEmpty(item.Value))
            {
                _indentedWriter.Write("=\"");
                _indentedWriter.Write(item.Value.Replace("&", "&amp;").Replace("\"", "&quot;").Replace("<", "&lt;"));
                _indentedWriter.Write('"');
            }
        }
    }

    private void WriteChildren(MarkupNode element)
    {
        // A lone text child is written directly, with no newline or indent change, so an element
        // like <b>hi</b> stays on one line.
        if (element.GetChildren().Count == 1
            && element.GetChildren()[0].GetKind() == NodeKind2.Text)
        {
            Write((TextBuffer)element.GetChildren()[0]);
            return;
        }

        if (_formatOutput)
        {
            // Indent is raised before each child's leading WriteLine so the child starts one level
            // deeper. It is lowered before the final WriteLine so the closing tag lines up with
            // the opening one. For example, <a> with children <b/> and <c/> gives "<a>", "  <b
            // />", "  <c />", "</a>".
            _indentedWriter.Indent++;

            foreach (INode2 node in element.GetChildren())
            {
                _indentedWriter.WriteLine();
                WriteNode(node);
            }

            _indentedWriter.Indent--;
            _indentedWriter.WriteLine();
        }
        else
        {
            // Without formatting, children are written back to back, with no whitespace between
            // them.
            foreach (INode2 node in element.GetChildren())
            {
                WriteNode(node);
            }
        }
    }

    private void Write(TextBuffer text)
    {
        // Only text content is encoded. Comment, CDATA and processing instruction contents are
        // written as-is.
        _indentedWriter.Write(HtmlCodec.EncodeHtml(text.GetText()));
    }

    private void Write(CommentNode comment)
    {
        _indentedWriter.Write("<!--");
        _indentedWriter.Write(comment.GetValue());
        _indentedWriter.Write("-->");
    }

    private void Write(DocumentTypeNode documentType)
    {
        _indentedWriter.Write("<!DOCTYPE ");
        _indentedWriter.Write(documentType.GetName());
        _indentedWriter.Write('>');
    }

    private void Write(CDataNode cdata)
    {
        _indentedWriter.Write("<![CDATA[");
        _indentedWriter.Write(cdata.GetText());
        _indentedWriter.Write("]]>");
    }

    private void Write(ProcessingInstructionNode instruction)
    {
        _indentedWriter.Write("<?");
        _indentedWriter.Write(instruction.GetTarget());
        _indentedWriter.Write(' ');
        _indentedWriter.Write(instruction.GetData());
        _indentedWriter.Write("?>");
    }

    private void Write(MarkupNode element)
    {
        _indentedWriter.Write('<');
        _indentedWriter.Write(element.GetName());

        WriteAttributes(element.Attributes);

        // A read-only element gets only its opening tag. Its children and closing tag are never
        // written.
        if (element.IsReadOnly())
        {
            _indentedWriter.Write('>');
        }
        else if (element.GetChildren().Count == 0)
        {
            // An element with no children is self-closed, with a space before the slash.
            _indentedWriter.Write(" />");
        }
        else
        {
            _indentedWriter.Write('>');

            WriteChildren(element);

            _indentedWriter.Write("</");
            _indentedWriter.Write(element.GetName());
            _indentedWriter.Write('>');
        }
    }

    private void Write(Presentation2 document)
    {
        Write(document.GetContainer());

        // The newline separates the container output from the root part only when formatting is
        // on.
        if (_formatOutput)
        {
            _indentedWriter.WriteLine();
        }

        Write(document.GetRootPart());
    }

    public void WriteNode(INode2 node)
    {
        // Any node kind not listed here writes nothing.
        switch (node.GetKind())
        {
            case NodeKind2.Text:
                Write((TextBuffer)node);
                break;

            case NodeKind2.Comment:
                Write((CommentNode)node);
                break;

            case NodeKind2.DocumentType:
                Write((DocumentTypeNode)node);
                break;

            case NodeKind2.CData:
                Write((CDataNode)node);
                break;

            case NodeKind2.ProcessingInstruction:
                Write((ProcessingInstructionNode)node);
                break;

            case NodeKind2.Element:
                Write((MarkupNode)node);
                break;

            case NodeKind2.Document:
                Write((Presentation2)node);
                break;
        }
    }

    public void WriteInlineChildren(MarkupNode element)
    {
        if (_formatOutput)
        {
            var isFirst = true;

            foreach (INode2 item in element.GetChildren())
            {
                // The first-child flag puts newlines only between children. Unlike WriteChildren,
                // it adds none before the first child or after the last.
                if (isFirst)
                {
                    isFirst = false;
                }
                else
                {
                    _indentedWriter.WriteLine();
                }

                WriteNode(item);
            }
        }
        else
        {
            foreach (INode2 item in element.GetChildren())
            {
                WriteNode(item);
            }
        }
    }
}
