/*
 * Base type for HTML nodes that keeps a parent link, checks each parent assignment against
 * node-type rules, and sends all text and stream input and output through HtmlFormatReader and
 * HtmlFormatWriter. ToString and Save write the node itself through the writer. Parse and Load
 * read one node from a string or a stream.
 */
namespace External.Html
{
    using External.Html.Internal;
    using System;
    using System.IO;
    using System.Text;

    internal abstract class HtmlNode
    {
        protected const WriteOptions DefaultOptions = WriteOptions.DisableFormatting;
        private HtmlNode parent;

        protected HtmlNode()
        {
        }

        public HtmlNode Parent
        {
            get { return this.parent; }
        }

        private void SetParentDirectly(HtmlNode parentNode)
        {
            this.parent = parentNode;
        }

        /// <summary>
        /// Passing null detaches the node with no checks. Otherwise a DocumentType node may only
        /// sit under a Document, a Document can never have a parent, and Comment, Text and
        /// ProcessingInstruction nodes can't be parents. All checks run before the assignment, so a
        /// failed call leaves the old parent in place.
        /// </summary>
        internal void SetParent(HtmlNode parentNode)
        {
            if (parentNode != null)
            {
                switch (this.NodeType)
                {
                    case HtmlNodeType.DocumentType:
                        if (parentNode.NodeType != HtmlNodeType.Document)
                        {
                            throw new InvalidOperationException(Class15.smethod_0(-1943164840));
                        }
                        break;

                    case HtmlNodeType.Document:
                        throw new InvalidOperationException(Class15.smethod_0(-1943164510));
                }
                switch (parentNode.NodeType)
                {
                    case HtmlNodeType.Comment:
                    case HtmlNodeType.Text:
                    case HtmlNodeType.ProcessingInstruction:
                        // The message starts with the rejected parent's node type name.
                        throw new InvalidOperationException(parentNode.NodeType + Class15.smethod_0(-1943164898));
                }
            }
            this.SetParentDirectly(parentNode);
        }

        /// <summary>
        /// Formatting is disabled here, whatever options a Save call would use.
        /// </summary>
        public override string ToString()
        {
            using (StringWriter writer = new StringWriter())
            {
                new HtmlFormatWriter(writer, WriteOptions.DisableFormatting).WriteNode(this);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Disposing the StreamWriter also closes the caller's stream, so the stream is unusable
        /// after Save.
        /// </summary>
        public void Save(Stream stream, WriteOptions options, Encoding encoding)
        {
            using (TextWriter writer = new StreamWriter(stream, encoding))
            {
                new HtmlFormatWriter(writer, options).WriteNode(this);
            }
        }

        /// <summary>
        /// Returns only the node that ReadNode yields from the text.
        /// </summary>
        public static HtmlNode Parse(string text)
        {
            using (StringCharReader reader = new StringCharReader(text))
            {
                return new HtmlFormatReader(reader).ReadNode();
            }
        }

        public static HtmlNode Load(Stream stream, Encoding encoding)
        {
            using (StreamCharReader reader = new StreamCharReader(stream, encoding))
            {
                return new HtmlFormatReader(reader).ReadNode();
            }
        }

        public abstract HtmlNodeType NodeType { get; }
    }
}
