/*
 * Builds a FixedDocument from a parsed PdfDocument. Read converts both the catalog and the info
 * dictionary with one shared PdfConvert, so indirect objects reachable from both become the same
 * instances. ReadCatalog creates the PdfFixedContext and walks the page tree depth first. For each
 * leaf page it takes the size from the inherited MediaBox and Rotate, joins the content streams
 * and passes them to PdfContentReader. Visited sets guard both the page-tree walk and the
 * Parent-chain walk against cycles. Info strings that parse as PDF dates are replaced by DateTime
 * values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using DC = System.Windows.Media.Imaging;
using DotNetApi = System.Windows;
using External.Fixed;
using External.Fixed.Content;
using External.Pdf.Advanced;
using External.Pdf.Fixed.Content;
using External.Pdf.IO;

namespace External.Pdf.Fixed
{
    /// <summary>
    /// Reads a PDF document.
    /// </summary>
    internal static class PdfDocumentReader
    {
        public static FixedDocument Read(PdfDocument pdfDocument, GlyphTypefaceReader glyphTypefaceReader)
        {
            var convert = new PdfConvert();
            // The catalog must convert to a Dictionary holding a Pages dictionary, or the cast or
            // lookups below fail.
            var fixedDocument = ReadCatalog((Dictionary)convert.Convert(pdfDocument.Catalog), glyphTypefaceReader);
            fixedDocument.Properties = ReadInfo((Dictionary)convert.Convert(pdfDocument.Info));
            return fixedDocument;
        }

        static FixedDocument ReadCatalog(Dictionary dictionary, GlyphTypefaceReader glyphTypefaceReader)
        {
            var context = new PdfFixedContext(glyphTypefaceReader);
            var pages = dictionary.GetDictionary("Pages");

            var document = new FixedDocument(pages.GetInteger("Count"));
            document.Language = dictionary["Lang"] as string;

            // Metadata converts as a stream dictionary; only a BaseURL entry in it is used.
            var metadata = dictionary["Metadata"] as Dictionary;
            if (metadata != null)
            {
                document.HyperlinkBase = metadata["BaseURL"] as string;
            }

            ReadPages(pages, document.Pages, context);

            return document;
        }

        static ICollection<KeyValuePair<string, object>> ReadInfo(Dictionary info)
        {
            var values = new Dictionary<string, object>();
            if (info != null)
            {
                // Strings starting with "D:" are PDF date strings; DateTime.MinValue serves as the
                // failure result, so an unparsable date keeps its original string.
                const string DateMarker = "D:";

                foreach (var entry in info)
                {
                    var entryValue = entry.Value;
                    var entryString = entryValue as string;
                    if (entryString != null && entryString.StartsWith(DateMarker, StringComparison.Ordinal))
                    {
                        DateTime dateTime = Parser.ParseDateTime(entryString, DateTime.MinValue);
                        if (dateTime != DateTime.MinValue)
                        {
                            entryValue = dateTime;
                        }
                    }

                    // Assigning through the indexer means a repeated key overwrites the earlier
                    // value instead of throwing.
                    values[entry.Key] = entryValue;
                }
            }

            return values;
        }

        static void ReadPages(Dictionary pages, FixedPageCollection outPages, PdfFixedContext context)
        {
            ReadPages(pages, outPages, context, new HashSet<Dictionary>());
        }

        private static void ReadPages(Dictionary pages, FixedPageCollection outPages, PdfFixedContext context, ISet<Dictionary> visited)
        {
            // A Pages node already seen is skipped, so a node listed twice or a cyclic Kids chain
            // is read once.
            if (!visited.Add(pages)) return;

            // Every Kids element must convert to a Dictionary; kids whose Type is neither "Pages"
            // nor "Page" are ignored, and page order follows the depth-first walk.
            foreach (Dictionary item in pages.GetArray("Kids"))
            {
                switch (item.GetString("Type"))
                {
                    case "Pages":
                        ReadPages(item, outPages, context, visited);
                        break;

                    case "Page":
                        outPages.Add(ReadPage(item, context));
                        break;
                }
            }
        }

        static FixedPage ReadPage(Dictionary pageDictionary, PdfFixedContext context)
        {
            var page = new FixedPage();
            // The page is registered before its content is read, so the context's current page is
            // this one when marked drawings are added and GetPage can resolve it.
            context.AddPage(pageDictionary, page);

            page.Content = new PageDrawing();

            // Rotate may be set on an ancestor; when absent it is null and treated like 0.
            var rotate = (int?)GetInheritedValue(pageDictionary, "Rotate");

            var mediaBox = PdfContentConvert.ToNumberArray(GetInheritedValue(pageDictionary, "MediaBox"));
            if (mediaBox == null || mediaBox.Length < 4)
                throw new InvalidDataException("The page MediaBox must contain four numbers.");
            // Only Rotate 90 swaps the third and fourth numbers, so [0 0 612 792] passes 792 then
            // 612; any other value, including 270, keeps the order.
            var mediaRect = new Rectangle(mediaBox[0], mediaBox[1], mediaBox[rotate == 90 ? 3 : 2], mediaBox[rotate == 90 ? 2 : 3]);
            page.Width = mediaRect.Width;
            page.Height = mediaRect.Height;

            var contentObject = pageDictionary["Contents"];
            var content = GetContent(contentObject);
            if (content != null)
            {
                var resources = (Dictionary)GetInheritedValue(pageDictionary, "Resources");
                // The third MediaBox number is passed unswapped, whatever the rotation.
                PdfContentReader.ReadPage(page.Content,
                    content, rotate, mediaBox[2], resources, context);
            }

            return page;
        }

        /// <summary>
        /// Walks the Parent chain and returns the first non-null value; the visited set ends the
        /// loop if the chain cycles, and null means no ancestor has the key.
        /// </summary>
        static object GetInheritedValue(Dictionary dictionary, string name)
        {
            var visited = new HashSet<Dictionary>();
            while (dictionary != null && visited.Add(dictionary))
            {
                var value = dictionary[name];
                if (value != null) return value;

                dictionary = dictionary.GetDictionary("Parent");
            }

            return null;
        }

        /// <summary>
        /// Contents may be a single stream dictionary or an array of them; any other value returns
        /// null and the page keeps an empty drawing.
        /// </summary>
        static byte[] GetContent(object value)
        {
            var contentDictionary = value as Dictionary;
            if (contentDictionary != null)
            {
                return contentDictionary.GetStream();
            }

            var contentArray = value as Array;
            if (contentArray != null)
            {
                using (var contentStream = new MemoryStream())
                {
                    // Each array element must convert to a stream Dictionary.
                    foreach (Dictionary item in contentArray)
                    {
                        var itemContent = item.GetStream();

                        // PDF Reference version 1.7, page 79
                        // When concatenating streams, it is sometimes useful to ensure that tokens do not cross
                        // stream boundaries. This can be done by ending each stream in white space, conventionally
                        // the line-feed character (0Ah).
                        // Write a whitespace to separate the content streams.
                        contentStream.WriteByte((byte)' ');
                        contentStream.Write(itemContent, 0, itemContent.Length);
                    }
                    return contentStream.ToArray();
                }
            }

            return null;
        }
    }
}
