/*
 * Reads a root element into a document's numbering data. Build creates a builder over the read
 * context, ReadRoot checks the root name and hands each child to axev, axer or axet according to
 * its name, and the NumberingContext built from the model's styles is returned. The constructor
 * also creates an int-keyed picture dictionary and a long-keyed list style dictionary that live
 * only as long as the builder. Through IResourceTable the builder exposes the context's model,
 * style parts and embedded files.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Document
{
    internal sealed partial class DocumentBuilder : IResourceTable
    {
        private readonly DocumentReadContext readContext;

        private readonly NumberingContext numbering;

        private readonly System.Collections.Generic.IDictionary<long, GemBox.Document.ListStyle> listStyles;

        /// <summary>
        /// Private, so Build is the only entry point. The numbering context is created after
        /// readContext is set because it reads the model's styles through it.
        /// </summary>
        private DocumentBuilder(DocumentReadContext context)
        {
            axen = new System.Collections.Generic.Dictionary<int, GemBox.Document.Picture>();
            listStyles = new System.Collections.Generic.Dictionary<long, GemBox.Document.ListStyle>();

            readContext = context;

            numbering = new NumberingContext(readContext.GetModel().Styles.cmqf);
        }

        public DocumentModel Document()
        {
            return readContext.GetModel();
        }

        System.Collections.Generic.IDictionary<string, StyleDefinition2> IResourceTable.GetFontEntries()
        {
            return readContext.GetStyleParts();
        }

        public System.Collections.Generic.IDictionary<string, byte[]> GetResourceBytes()
        {
            return readContext.GetEmbeddedFiles();
        }

        public static NumberingContext Build(DocumentReadContext context, ElementReader2 root)
        {
            var builder = new DocumentBuilder(context);
            builder.ReadRoot(root);
            return builder.numbering;
        }

        private void ReadRoot(ElementReader2 root)
        {
            if (root.GetName() != ResourceStrings.GetString(-1864917467))
            {
                // A root with any other name throws InvalidOperationException, and its message
                // includes both the expected and the actual name.
                throw new InvalidOperationException(MessageFormatter.FormatMessage11(ResourceStrings.GetString(-1864917467), root.GetName()));
            }

            SubtreeEnumerator children = root.ReadNext().usb();
            try
            {
                // Children whose name matches none of the three are skipped without error.
                while (children.MoveNext())
                {
                    var item = children.Current;
                    var name = item.GetName();

                    if (name == ResourceStrings.GetString(-1864917463))
                    {
                        axev(item);
                    }
                    else if (name == ResourceStrings.GetString(-1864917499))
                    {
                        axer(item);
                    }
                    else if (name == ResourceStrings.GetString(-1865304010))
                    {
                        axet(item);
                    }
                }
            }
            finally
            {
                // The finally block disposes the enumerator even when a child handler throws.
                children.Dispose();
            }
        }

        TextBox IResourceTable.__nccdcacc1848631efa83bd3c0(ElementReader2 element)
        {
            // No text box is produced for any element; the result is always null.
            return null;
        }
    }
}
