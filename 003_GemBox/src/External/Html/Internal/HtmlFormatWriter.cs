/*
 * Serializes HtmlNode trees as HTML text through an IndentedTextWriter. WriteNode dispatches on
 * node type, and elements recurse through WriteElementTag and WriteInnerNodes back into WriteNode.
 * Unless WriteOptions.DisableFormatting is set, an element's children go on their own lines one
 * indent level deeper, except that a lone text child stays inline; with the flag set no line
 * breaks are added. Text and attribute values are encoded, while comment, CDATA, doctype and
 * processing instruction contents are written as stored.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
namespace External.Html.Internal
{
    internal sealed class HtmlFormatWriter
    {
        readonly bool enableFormatting;
        readonly IndentedTextWriter indentedTextWriter;
        /// <summary>
        /// Indents with four spaces and uses the platform line ending.
        /// </summary>
        public HtmlFormatWriter(TextWriter textWriter, WriteOptions writeOptions)
            : this(new IndentedTextWriter(textWriter, "    ") { NewLine = Environment.NewLine },
            writeOptions)
        {
        }
        public HtmlFormatWriter(IndentedTextWriter indentedTextWriter, WriteOptions writeOptions)
        {
            this.indentedTextWriter = indentedTextWriter;
            // Formatting is on unless the DisableFormatting flag is among the options.
            this.enableFormatting = (writeOptions & WriteOptions.DisableFormatting) == 0;
        }
        private void WriteTagAttributes(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> attributes)
        {
            foreach (var kvp in attributes)
            {
                indentedTextWriter.Write(' ');
                indentedTextWriter.Write(kvp.Key);
                // An empty value writes the attribute name alone; a null value is not empty and
                // gives name="" since writing a null string outputs nothing.
                if (kvp.Value == string.Empty)
                    continue;
                indentedTextWriter.Write("=\"");
                // The value is written with ampersands, quotes and angle brackets encoded.
                indentedTextWriter.Write(EncodeAttributeValue(kvp.Value));
                indentedTextWriter.Write('"');
            }
        }
        /// <summary>
        /// Ampersands are replaced first so the entities added afterwards are not encoded again:
        /// a"&lt;b becomes a&amp;quot;&amp;lt;b. Returns null for null.
        /// </summary>
        private static string EncodeAttributeValue(string value)
        {
            return value?.Replace("&", "&amp;").Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;");
        }
        /// <summary>
        /// With formatting, each child starts on a new line one level deeper, and the indent is
        /// lowered before the final line break so the end tag lines up with the start tag:
        /// &lt;div&gt;&lt;p&gt;a&lt;/p&gt;&lt;/div&gt; prints &lt;div&gt;, then an indented
        /// &lt;p&gt;a&lt;/p&gt;, then &lt;/div&gt;.
        /// </summary>
        private void WriteInnerNodes(HtmlElement element)
        {
            // A lone text child stays on the tag's line, so no whitespace is added around the
            // text.
            if (element.Nodes.Count == 1 && element.Nodes[0].NodeType == HtmlNodeType.Text)
                WriteText((HtmlText)element.Nodes[0]);
            else if (enableFormatting)
            {
                indentedTextWriter.Indent++;
                foreach (HtmlNode node in element.Nodes)
                {
                    indentedTextWriter.WriteLine();
                    WriteNode(node);
                }
                indentedTextWriter.Indent--;
                indentedTextWriter.WriteLine();
            }
            else
            {
                foreach (HtmlNode node in element.Nodes)
                    WriteNode(node);
            }
        }
        private void WriteText(HtmlText text)
        {
            indentedTextWriter.Write(HtmlUtility.HtmlEncode(text.Text));
        }
        private void WriteComment(HtmlComment comment)
        {
            indentedTextWriter.Write("<!--");
            indentedTextWriter.Write(comment.Comment);
            indentedTextWriter.Write("-->");
        }
        private void WriteDocumentType(HtmlDocumentType documentType)
        {
            // The stored value follows <!DOCTYPE directly; no space is inserted.
            indentedTextWriter.Write("<!DOCTYPE");
            indentedTextWriter.Write(documentType.DocumentType);
            indentedTextWriter.Write('>');
        }
        private void WriteCData(HtmlCData cData)
        {
            indentedTextWriter.Write("<![CDATA[");
            indentedTextWriter.Write(cData.Data);
            indentedTextWriter.Write("]]>");
        }
        private void WriteProcessingInstruction(HtmlProcessingInstruction processingInstruction)
        {
            indentedTextWriter.Write("<?");
            indentedTextWriter.Write(processingInstruction.Target);
            indentedTextWriter.Write(' ');
            indentedTextWriter.Write(processingInstruction.Data);
            indentedTextWriter.Write("?>");
        }
        /// <summary>
        /// Void elements get only a start tag, other elements without children the ' /&gt;' form,
        /// and the rest a start tag, their children and an end tag.
        /// </summary>
        private void WriteElementTag(HtmlElement element)
        {
            indentedTextWriter.Write('<');
            indentedTextWriter.Write(element.TagName);
            WriteTagAttributes(element.Attributes);
            if (element.IsVoid)
                indentedTextWriter.Write('>');
            else if (element.Nodes.Count == 0)
                indentedTextWriter.Write(" />");
            else
            {
                indentedTextWriter.Write('>');
                WriteInnerNodes(element);
                indentedTextWriter.Write("</");
                indentedTextWriter.Write(element.TagName);
                indentedTextWriter.Write('>');
            }
        }
        /// <summary>
        /// Only the doctype and the html element are written; everything else reaches the output
        /// through the html element's children.
        /// </summary>
        private void WriteDocument(HtmlDocument document)
        {
            WriteDocumentType(document.DocumentType);
            if (enableFormatting)
                indentedTextWriter.WriteLine();
            WriteElementTag(document.Html);
        }
        /// <summary>
        /// Node types outside the listed cases write nothing.
        /// </summary>
        public void WriteNode(HtmlNode node)
        {
            switch (node.NodeType)
            {
                case HtmlNodeType.Document:
                    WriteDocument((HtmlDocument)node);
                    break;
                case HtmlNodeType.Element:
                    WriteElementTag((HtmlElement)node);
                    break;
                case HtmlNodeType.Text:
                    WriteText((HtmlText)node);
                    break;
                case HtmlNodeType.Comment:
                    WriteComment((HtmlComment)node);
                    break;
                case HtmlNodeType.DocumentType:
                    WriteDocumentType((HtmlDocumentType)node);
                    break;
                case HtmlNodeType.CData:
                    WriteCData((HtmlCData)node);
                    break;
                case HtmlNodeType.ProcessingInstruction:
                    WriteProcessingInstruction((HtmlProcessingInstruction)node);
                    break;
            }
        }
        /// <summary>
        /// Writes an element's children without its own tags, separated by line breaks when
        /// formatting is on, with no leading or trailing break and no added indent.
        /// </summary>
        public void WriteInnerHtml(HtmlElement element)
        {
            if (enableFormatting)
            {
                bool first = true;
                foreach (HtmlNode node in element.Nodes)
                {
                    if (first)
                        first = false;
                    else
                        indentedTextWriter.WriteLine();
                    WriteNode(node);
                }
            }
            else
            {
                foreach (HtmlNode node in element.Nodes)
                    WriteNode(node);
            }
        }
    }
}
