/*
 * Parses HTML from a CharReader into a tree of HtmlNode objects, reading one character at a time
 * with charReader.Current holding the character under examination (-1 at end of input).
 * ReadHtmlNode looks at the character after '<' to choose between text, a comment, CDATA, a
 * doctype, a processing instruction, an end tag or an element. All these readers share the one
 * stringBuilder, so each either resets it first or builds on what is already in it. An end tag is
 * not returned as a node but left in currentEndTagName, which ReadElementNodes resolves against
 * elementStack. ReadDocument then sorts the top-level nodes into the document's head, body and
 * html elements.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
namespace External.Html.Internal
{
    internal sealed class HtmlFormatReader
    {
        /// <summary>
        /// When true, a table element read inside another element is handed to HtmlTableFormatter
        /// before it is added; the one-argument constructor sets it to true.
        /// </summary>
        readonly bool convertTablesToDataTables;
        CharReader charReader;
        /// <summary>
        /// Scratch buffer shared by every reader method; set to null once end of input is seen,
        /// after which ReadText returns null and reading stops.
        /// </summary>
        StringBuilder stringBuilder;
        /// <summary>
        /// Elements whose children are being read, pushed by ReadElementNodes; lets HandleEndTag
        /// tell whether an end tag belongs to an ancestor.
        /// </summary>
        HtmlElementStack elementStack;
        /// <summary>
        /// Trimmed, lower-cased name of the end tag just read, or null; ReadHtmlNode clears it on
        /// each call and HandleEndTag clears it once the tag closes its element.
        /// </summary>
        string currentEndTagName;
        public HtmlFormatReader(CharReader charReader)
            : this(charReader, true)
        {
        }
        public HtmlFormatReader(CharReader charReader, bool convertTablesToDataTables)
        {
            this.convertTablesToDataTables = convertTablesToDataTables;
            this.charReader = charReader;
            this.stringBuilder = new StringBuilder();
            this.elementStack = new HtmlElementStack();
        }
        /// <summary>
        /// Does not reset stringBuilder, so characters already collected, such as a '&lt;' followed
        /// by whitespace or an unrecognized '&lt;!' sequence, become the start of the text. Reads
        /// up to, but not including, the next '&lt;', or to end of input.
        /// </summary>
        private HtmlText ReadText()
        {
            if (stringBuilder == null)
                return null;
            do
            {
                stringBuilder.Append((char)charReader.Current);
                if (!charReader.ReadNext())
                    break;
            }
            while (charReader.Current != '<');
            if (stringBuilder.Length <= 0)
                return null;
            return new HtmlText(stringBuilder.ToString());
        }
        /// <summary>
        /// Reads a raw text element's content verbatim until its end tag, compared without regard
        /// to case, so markup inside is not parsed: with tag script, a&lt;b&lt;/script&gt; gives
        /// the text a&lt;b. Only an end tag written exactly as &lt;/name&gt;, with no inner
        /// whitespace, ends it. At end of input everything collected is returned, and empty content
        /// gives null.
        /// </summary>
        private HtmlText ReadRawText(string tagName)
        {
            string endElementTag = "</" + tagName + ">";
            FormatUtility.ResetText(stringBuilder);
            while (true)
            {
                stringBuilder.Append((char)charReader.Current);
                // The end tag can only be complete at a '>', so the suffix check runs only there.
                if (charReader.Current == '>')
                {
                    if (FormatUtility.EndsWith(stringBuilder,
                        endElementTag, StringComparison.OrdinalIgnoreCase))
                        break;
                }
                if (!charReader.ReadNext())
                {
                    if (stringBuilder.Length <= 0)
                        return null;
                    return new HtmlText(stringBuilder.ToString());
                }
            }
            // Consumes the end tag's '>', then drops the end tag itself from the result.
            charReader.ReadNext();
            if (stringBuilder.Length - endElementTag.Length <= 0)
                return null;
            return new HtmlText(stringBuilder.ToString(0,
                    stringBuilder.Length - endElementTag.Length));
        }
        private HtmlComment ReadComment()
        {
            if (stringBuilder != null && (FormatUtility.StartsWith(stringBuilder,
                "--", StringComparison.OrdinalIgnoreCase)
                || FormatUtility.StartsWith(stringBuilder,
                "[CDATA[", StringComparison.OrdinalIgnoreCase)))
            {
                stringBuilder.Remove(0, 2);
                while (charReader.Current != '>')
                {
                    stringBuilder.Append((char)charReader.Current);
                    if (!charReader.ReadNext())
                        return new HtmlComment(stringBuilder.ToString());
                }
                charReader.ReadNext();
                return new HtmlComment(stringBuilder.ToString());
            }
            // Here the buffer holds '<!-' and Current is the second dash, so reading starts after
            // it and runs until a '>' that follows '--': <!--x--> gives x. Without a closing '-->'
            // the rest of the input becomes the comment.
            FormatUtility.ResetText(stringBuilder);
            while (charReader.ReadNext())
            {
                if (charReader.Current == '>')
                    if (FormatUtility.EndsWith(stringBuilder, "--", StringComparison.Ordinal))
                    {
                        charReader.ReadNext();
                        return new HtmlComment(stringBuilder.ToString(0, stringBuilder.Length - 2));
                    }
                stringBuilder.Append((char)charReader.Current);
            }
            return new HtmlComment(stringBuilder.ToString());
        }
        /// <summary>
        /// Called with Current on the character after &lt;!DOCTYPE; leading whitespace is skipped
        /// and the text up to '&gt;' becomes the value, so &lt;!DOCTYPE html&gt; gives html. A '/'
        /// just before '&gt;' is dropped by ReadRawTextToDelimiter.
        /// </summary>
        private HtmlDocumentType ReadDocumentType()
        {
            FormatUtility.SkipWhitespace(charReader, true);
            FormatUtility.ResetText(stringBuilder);
            ReadRawTextToDelimiter();
            // Read closing delimiter.
            if (charReader.Current == '>')
                charReader.ReadNext();
            return new HtmlDocumentType(stringBuilder.ToString());
        }
        /// <summary>
        /// Called with Current on the second '[' of &lt;![CDATA[; collects until a '&gt;' preceded
        /// by ']]' and returns the text between, so &lt;![CDATA[a]]&gt; gives a. Unterminated CDATA
        /// takes the rest of the input.
        /// </summary>
        private HtmlCData ReadCData()
        {
            FormatUtility.ResetText(stringBuilder);
            while (charReader.ReadNext())
            {
                if (charReader.Current == '>')
                    if (FormatUtility.EndsWith(stringBuilder, "]]", StringComparison.Ordinal))
                    {
                        charReader.ReadNext();
                        return new HtmlCData(stringBuilder.ToString(0, stringBuilder.Length - 2));
                    }
                stringBuilder.Append((char)charReader.Current);
            }
            return new HtmlCData(stringBuilder.ToString());
        }
        /// <summary>
        /// Called with Current on '?'. The target runs to the first whitespace, '/' or '&gt;', and
        /// the data is the rest up to '&gt;' with one trailing '?' removed: &lt;?target a=b?&gt;
        /// gives target and a=b. Throws EndOfStreamException if input ends right after '&lt;?' or
        /// inside the target.
        /// </summary>
        private HtmlProcessingInstruction ReadProcessingInstruction()
        {
            if (!charReader.ReadNext())
                throw new EndOfStreamException();
            FormatUtility.ResetText(stringBuilder);
            ReadUpToWhitespaceOrDelimiter();
            string target = stringBuilder.ToString();
            FormatUtility.SkipWhitespace(charReader, true);
            FormatUtility.ResetText(stringBuilder);
            ReadRawTextToDelimiter();
            // Read closing delimiter.
            if (charReader.Current == '>')
                charReader.ReadNext();
            string data;
            if (stringBuilder.Length > 0 && stringBuilder[stringBuilder.Length - 1] == '?')
                data = stringBuilder.ToString(0, stringBuilder.Length - 1);
            else
                data = stringBuilder.ToString();
            return new HtmlProcessingInstruction(target, data);
        }
        /// <summary>
        /// Called with Current on the first character of the tag name. Reads the name and the
        /// attributes, skips anything else up to '&gt;', then reads the children unless the tag
        /// ends in '/&gt;' or the element is void.
        /// </summary>
        private HtmlElement ReadElement()
        {
            FormatUtility.ResetText(stringBuilder);
            ReadUpToWhitespaceOrDelimiter();
            HtmlElement element = new HtmlElement(stringBuilder.ToString());
            string attributeName;
            string attributeValue;
            FormatUtility.SkipWhitespace(charReader, true);
            while (FormatUtility.ReadAttribute(charReader, stringBuilder, out attributeName, out attributeValue))
            {
                // With duplicate attribute names the first value is kept.
                if (!element.HasAttribute(attributeName))
                    element.SetAttribute(attributeName, attributeValue);
                FormatUtility.SkipWhitespace(charReader, true);
            }
            // lastChar ends as the character just before '>', which shows whether the tag was
            // self-closed.
            int lastChar = 0;
            bool endOfStream = false;
            while (charReader.Current != '>')
            {
                lastChar = charReader.Current;
                if (!charReader.ReadNext())
                {
                    endOfStream = true;
                    break;
                }
            }
            // If input ends inside the tag, the child-reading step below is still reached.
            if (!endOfStream)
            {
                charReader.ReadNext();
                if (lastChar == '/' || element.IsVoid)
                    return element;
            }
            // Elements that HtmlUtility.IsRawTextElement accepts get their content as at most one
            // text node; all others are parsed recursively.
            if (HtmlUtility.IsRawTextElement(element.TagName))
                ReadRawElementNodes(element);
            else
                ReadElementNodes(element);
            return element;
        }
        private void ReadRawElementNodes(HtmlElement element)
        {
            HtmlNode node = ReadRawText(element.TagName);
            if (node != null)
                element.Nodes.Add(node);
        }
        /// <summary>
        /// Called with Current on the '/' after '&lt;'; returns the text up to '&gt;' and consumes
        /// the '&gt;', so &lt;/div&gt; gives div. Throws EndOfStreamException if input ends right
        /// after '&lt;/'.
        /// </summary>
        private string ReadEndTag()
        {
            if (!charReader.ReadNext())
                throw new EndOfStreamException();
            FormatUtility.ResetText(stringBuilder);
            ReadRawTextToDelimiter();
            charReader.ReadNext();
            return stringBuilder.ToString();
        }
        /// <summary>
        /// Starts each node: returns true with the buffer holding '&lt;' and Current on the next
        /// character, otherwise false with the buffer emptied, or set to null at end of input so
        /// that ReadText yields null.
        /// </summary>
        private bool RemoveInvalidCharacters()
        {
            switch (charReader.Current)
            {
                case -1:
                    // It's OK to have EOF here.
                    stringBuilder = null;
                    return false;
                case '<':
                    FormatUtility.ResetText(stringBuilder);
                    stringBuilder.Append('<');
                    charReader.ReadNext();
                    return true;
                default:
                    FormatUtility.ResetText(stringBuilder);
                    return false;
            }
        }
        /// <summary>
        /// Appends to the buffer until '/', '&gt;', tab, CR, LF or space, leaving Current on that
        /// delimiter; throws EndOfStreamException if input ends first.
        /// </summary>
        private void ReadUpToWhitespaceOrDelimiter()
        {
            do
            {
                switch (charReader.Current)
                {
                    case '/':
                    case '>':
                    case '\t':
                    case '\n':
                    case '\r':
                    case ' ':
                        return;
                    default:
                        stringBuilder.Append((char)charReader.Current);
                        break;
                }
            }
            while (charReader.ReadNext());
            throw new EndOfStreamException();
        }
        /// <summary>
        /// Classifies a '&lt;!' sequence by appending it to the buffer, which starts as '&lt;', one
        /// character at a time; the value of count tested equals the number of characters appended
        /// after '&lt;', so each case checks a fixed length. &lt;!-- matches at 2 with Current on
        /// the second dash, &lt;![CDATA[ at 7 with Current on the second '[', and &lt;!DOCTYPE at 8
        /// with Current on the next character. The characters read stay in the buffer for the
        /// reader chosen next.
        /// </summary>
        private HtmlNodeType ReadNodeType()
        {
            int count = 0;
            while (true)
            {
                switch (count++)
                {
                    case 2:
                        {
                            if (charReader.Current == '-')
                                if (FormatUtility.EndsWith(stringBuilder, "<!-", StringComparison.OrdinalIgnoreCase))
                                    return HtmlNodeType.Comment;
                            break;
                        }
                    case 7:
                        {
                            if (charReader.Current == '[')
                                if (FormatUtility.EndsWith(stringBuilder, "[CDATA", StringComparison.OrdinalIgnoreCase))
                                    return HtmlNodeType.CData;
                            break;
                        }
                    case 8:
                        {
                            if (FormatUtility.EndsWith(stringBuilder, "<!DOCTYPE", StringComparison.OrdinalIgnoreCase))
                                return HtmlNodeType.DocumentType;
                            if (FormatUtility.EndsWith(stringBuilder, "COMMENT_MARKER_PLACEHOLDER", StringComparison.OrdinalIgnoreCase))
                                return HtmlNodeType.Comment;
                            break;
                        }
                }
                // Whitespace ends the scan: right after '<!' it counts as a comment, anywhere else
                // the collected characters become text.
                if (FormatUtility.IsWhitespace((char)charReader.Current))
                {
                    if (FormatUtility.EndsWith(stringBuilder, "<!", StringComparison.OrdinalIgnoreCase))
                        return HtmlNodeType.Comment;
                    return HtmlNodeType.Text;
                }
                stringBuilder.Append((char)charReader.Current);
                // Running out of input makes the sequence plain text.
                if (!charReader.ReadNext())
                    return HtmlNodeType.Text;
            }
        }
        /// <summary>
        /// Appends until '&gt;', '&lt;' or end of input, leaving Current on the delimiter; at
        /// '&gt;' one trailing '/' is removed from the buffer, so a/&gt; gives a.
        /// </summary>
        private void ReadRawTextToDelimiter()
        {
            while (true)
            {
                switch (charReader.Current)
                {
                    case '>':
                        {
                            if (stringBuilder.Length > 0 && stringBuilder[stringBuilder.Length - 1] == '/')
                                stringBuilder.Length--;
                            return;
                        }
                    case '<':
                        return;
                    default:
                        stringBuilder.Append((char)charReader.Current);
                        break;
                }
                if (!charReader.ReadNext())
                    break;
            }
        }
        /// <summary>
        /// Returns the next node, or null at end of input or after an end tag, in which case
        /// currentEndTagName holds the tag's name.
        /// </summary>
        private HtmlNode ReadHtmlNode()
        {
            currentEndTagName = null;
            if (!RemoveInvalidCharacters())
                return ReadText();
            switch (charReader.Current)
            {
                case -1:
                    throw new EndOfStreamException();
                // A '<' followed by whitespace is not a tag; ReadText keeps the '<' already in the
                // buffer.
                case '\t':
                case '\n':
                case '\r':
                case ' ':
                    return ReadText();
                case '!':
                    switch (ReadNodeType())
                    {
                        case HtmlNodeType.Comment:
                            return ReadComment();
                        case HtmlNodeType.DocumentType:
                            return ReadDocumentType();
                        case HtmlNodeType.CData:
                            return ReadCData();
                        default:
                            return ReadText();
                    }
                case '?':
                    return ReadProcessingInstruction();
                case '/':
                    // End tag names are trimmed and lower-cased before HandleEndTag compares them
                    // with element tag names and the stack.
                    currentEndTagName = ReadEndTag().Trim().ToLowerInvariant();
                    return null;
                default:
                    return ReadElement();
            }
        }

        /// <summary>
        /// Copies only the tag name and attributes, not the children, so the copy can be reopened
        /// and filled with new content.
        /// </summary>
        static HtmlElement CloneElementTag(HtmlElement element)
        {
            HtmlElement clone = new HtmlElement(element.TagName);
            // Copy all attributes from system element to clone.
            foreach (var kvp in element.Attributes)
                clone.SetAttribute(kvp.Key, kvp.Value);
            return clone;
        }
        /// <summary>
        /// Returns true when reading this element's children must stop. A tag matching this element
        /// pops it and is consumed; a tag naming an element further up the stack also stops reading
        /// but stays in currentEndTagName, so each enclosing level handles it in turn. An end tag
        /// for a void element, such as &lt;/br&gt;, becomes an empty element of that name, and a
        /// tag naming no open element is ignored; both return false.
        /// </summary>
        private bool HandleEndTag(HtmlElement element)
        {
            if (HtmlUtility.IsVoidElement(currentEndTagName))
            {
                element.Nodes.Add(new HtmlElement(currentEndTagName));
                return false;
            }
            if (currentEndTagName == element.TagName)
            {
                elementStack.Pop(element);
                currentEndTagName = null;
            }
            else if (!elementStack.Contains(currentEndTagName))
                return false;
            return true;
        }

        /// <summary>
        /// Reads nodes into element until input ends or an end tag closes it or an ancestor.
        /// Expects Current just past the element's start tag.
        /// </summary>
        public void ReadElementNodes(HtmlElement element)
        {
            elementStack.Push(element);
            while (true)
            {
                HtmlNode node = ReadHtmlNode();
                // A null node with no end tag name means end of input.
                if (node == null && currentEndTagName == null)
                    break;
                if (node != null)
                {
                    switch (node.NodeType)
                    {
                        // A doctype found inside an element is dropped.
                        case HtmlNodeType.DocumentType:
                            break;
                        case HtmlNodeType.Element:
                            HtmlElement innerElement = (HtmlElement)node;
                            // The formatter runs before the table is added, with this element as
                            // its parent argument.
                            if (convertTablesToDataTables && innerElement.TagName == "table")
                                new HtmlTableFormatter(innerElement, element).Format();
                            element.Nodes.Add(node);
                            break;
                        case HtmlNodeType.Text:
                            // Text goes through HtmlUtility.AddTextNode rather than a plain add.
                            HtmlUtility.AddTextNode(element, (HtmlText)node);
                            break;
                        default:
                            element.Nodes.Add(node);
                            break;
                    }
                }
                if (currentEndTagName != null)
                    if (HandleEndTag(element))
                        break;
                // If the top of the stack is another element, that element is popped and a copy
                // with the same tag and attributes is read as a new child here; an end tag left
                // pending by that reading is then handled at this level.
                if (elementStack.Peek() != element)
                {
                    HtmlElement clone = CloneElementTag(elementStack.Pop());
                    ReadElementNodes(clone);
                    element.Nodes.Add(clone);
                    if (currentEndTagName != null)
                        if (HandleEndTag(element))
                            break;
                }
            }
        }
        /// <summary>
        /// Reads one top-level node: null at end of input, an end tag with no open element becomes
        /// an empty element of that name, and a table is formatted with no parent element.
        /// </summary>
        public HtmlNode ReadNode()
        {
            HtmlNode node = ReadHtmlNode();
            if (node == null && currentEndTagName != null)
                return new HtmlElement(currentEndTagName);
            if (node != null && node.NodeType == HtmlNodeType.Element
                && ((HtmlElement)node).TagName == "table")
                new HtmlTableFormatter((HtmlElement)node, null).Format();
            return node;
        }
        /// <summary>
        /// Reads top-level nodes until ReadNode returns null and places them in a new document:
        /// elements through DistributeElement, non-whitespace text and CDATA in the body, and the
        /// doctype's value onto the document's doctype. Comments and processing instructions at top
        /// level are not kept.
        /// </summary>
        public HtmlDocument ReadDocument(Uri url, string htmlVersion)
        {
            HtmlDocument document = new HtmlDocument(url, htmlVersion);
            HtmlNode node;
            while ((node = ReadNode()) != null)
            {
                switch (node.NodeType)
                {
                    case HtmlNodeType.Element:
                        DistributeElement((HtmlElement)node, document);
                        break;
                    case HtmlNodeType.Text:
                        if (!HtmlUtility.IsWhitespaceText(((HtmlText)node).Text))
                            document.Body.Nodes.Add(node);
                        break;
                    case HtmlNodeType.DocumentType:
                        document.DocumentType.DocumentType = ((HtmlDocumentType)node).DocumentType;
                        break;
                    case HtmlNodeType.CData:
                        document.Body.Nodes.Add(node);
                        break;
                }
            }
            // Walks backwards so RemoveAt does not shift nodes still to be checked.
            for (int i = document.Head.Nodes.Count - 1; i >= 0; i--)
            {
                HtmlNode headNode = document.Head.Nodes[i];
                if (headNode.NodeType == HtmlNodeType.Text
                    && HtmlUtility.IsWhitespaceText(((HtmlText)headNode).Text))
                    document.Head.Nodes.RemoveAt(i);
            }
            return document;
        }

        /// <summary>
        /// Walks up the Parent chain, ignoring case, starting at the parent; the element itself is
        /// not checked.
        /// </summary>
        static bool HasBodyAncestor(HtmlElement element)
        {
            while ((element = element.Parent as HtmlElement) != null)
                if (element.TagName.Equals("body", StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        /// <summary>
        /// Places an element by its tag name, compared with case: head-only tags go to the head, a
        /// script by whether it sits inside a body, any other tag to the body. A body, head or html
        /// element merges its contents into the document's own through DistributeElementNodes, so
        /// nested elements are placed by their own tags.
        /// </summary>
        static void DistributeElement(HtmlElement element, HtmlDocument document)
        {
            switch (element.TagName)
            {
                case "base":
                case "link":
                case "meta":
                case "style":
                case "title":
                    document.Head.Nodes.Add(element);
                    break;
                case "script":
                    if (HasBodyAncestor(element))
                        document.Body.Nodes.Add(element);
                    else
                        document.Head.Nodes.Add(element);
                    break;
                case "body":
                    // Without an existing body the element itself is added to html.
                    if (document.HasBody)
                        DistributeElementNodes(document, element, document.Body, document.Body, false);
                    else
                        document.Html.Nodes.Add(element);
                    break;
                case "head":
                    // A head's text is dropped because the text target is null; without an
                    // existing head the element is inserted first in html.
                    if (document.HasHead)
                        DistributeElementNodes(document, element, document.Head, null, true);
                    else
                        document.Html.Nodes.Insert(0, element);
                    break;
                case "html":
                    // Text directly inside html goes to the body, skipping whitespace-only text.
                    DistributeElementNodes(document, element, document.Html, document.Body, true);
                    break;
                default:
                    document.Body.Nodes.Add(element);
                    break;
            }
        }

        /// <summary>
        /// Moves sourceElement's children: text to textTargetElement (dropped when that is null, or
        /// when checkWhitespace is set and the text is only whitespace), elements back through
        /// DistributeElement, and other nodes such as comments to targetElement. The source's
        /// attributes are then set on targetElement, so a second body's class goes onto the
        /// document body.
        /// </summary>
        static void DistributeElementNodes(HtmlDocument document, HtmlElement sourceElement,
            HtmlElement targetElement, HtmlElement textTargetElement, bool checkWhitespace)
        {
            foreach (HtmlNode node in sourceElement.Nodes)
            {
                switch (node.NodeType)
                {
                    case HtmlNodeType.Text:
                        if (textTargetElement == null || (checkWhitespace && HtmlUtility.IsWhitespaceText(((HtmlText)node).Text)))
                            continue;
                        textTargetElement.Nodes.Add(node);
                        break;
                    case HtmlNodeType.Element:
                        DistributeElement((HtmlElement)node, document);
                        break;
                    default:
                        targetElement.Nodes.Add(node);
                        break;
                }
            }
            foreach (var kvp in sourceElement.Attributes)
                targetElement.SetAttribute(kvp.Key, kvp.Value);
        }
    }
}
