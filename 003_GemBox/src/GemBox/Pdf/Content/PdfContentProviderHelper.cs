/*
 * Extension methods that read, write, copy and clear the content of an IPdfContentProvider. The
 * content lives in Contents, which may be null, a single stream or an array of streams, and its
 * resources sit alongside it. Self-contained providers keep one stream whose data is rewritten in
 * place; other providers have Contents dropped and new streams attached through AddContent.
 * Reading enumerates the streams into a PdfContentReader that feeds a chain of contexts
 * (validating, then from-basic). Writing returns a PdfContentWriter over a MemoryStream.
 * ReadContentElements retries in Fix mode when the first read throws.
 */
using GemBox.Pdf.Content.IO;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GemBox.Pdf.Content
{
    internal static class PdfContentProviderHelper
    {
        /// <summary>
        /// Describes each item of a Contents array as a required stream; GetStreamCollection passes
        /// it when it has to wrap the array in a new item collection.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfArrayItemInfo ContentsItemInfo = new PdfArrayItemInfo(PdfValueTypes.Stream, NativePdfDictionaryKey._Contents, PdfValueOptions.Required);

        #region Public methods

        /// <summary>
        /// Null or non-container Contents counts as empty, and so does an array whose streams are
        /// all empty. For an array of [empty, non-empty] the loop returns false at the second
        /// stream without checking any later ones.
        /// </summary>
        public static bool IsContentEmpty(this IPdfContentProvider contentProvider)
        {
            switch (contentProvider.Contents?.ObjectType)
            {
                case PdfBasicObjectType.Array:
                    foreach (PdfStream contentStream in GetStreamCollection((PdfArray)contentProvider.Contents))
                    {
                        if (!contentStream.IsEmpty)
                            return false;
                    }

                    return true;

                case PdfBasicObjectType.Stream:
                    return ((PdfStream)contentProvider.Contents).IsEmpty;

                default:
                    return true;
            }
        }

        /// <summary>
        /// A self-contained provider keeps its stream object and only has its data truncated; any
        /// other provider loses its Contents reference entirely.
        /// </summary>
        public static void ClearContent(this IPdfContentProvider contentProvider)
        {
            if (contentProvider.IsSelfContained)
            {
                ResetSelfContainedContent(contentProvider);
            }
            else
            {
                ResetNotSelfContainedContent(contentProvider);
            }

            // Since there is no content, the Resources is no longer needed.
            contentProvider.SetResources(null);
        }

        /// <summary>
        /// Makes this provider show the same content and resources as otherContent. Within one
        /// document the objects are assigned as they are. Across documents they are cloned through
        /// a clone context. A self-contained provider never takes another Contents object and
        /// instead receives a byte copy of the decoded data.
        /// </summary>
        public static void SetContent(this IPdfContentProvider contentProvider, IPdfContentProvider otherContent)
        {
            // Assigning a provider to itself needs no work, and skipping it also avoids reading
            // and rewriting the same stream.
            if (otherContent == contentProvider)
                return;

            // Prepare resources and get the content stream.
            PdfContentResources resources;

            PdfDocument document = contentProvider.Document;
            PdfDocument otherDocument = otherContent.Document;

            // Same document: Contents and the resources are assigned without cloning.
            if (otherDocument == document)
            {
                // Copy content.
                if (!contentProvider.IsSelfContained)
                    contentProvider.Contents = otherContent.Contents;

                // Copy resources.
                resources = otherContent.Resources;
            }
            else
            {
                // Validate content before proceeding.
                if (document == null)
                    throw new InvalidOperationException(Pdf.Messages.NoAssociatedPdfDocument("this content"));

                // BeginClone needs both documents, so content without a document on either side
                // cannot be cloned.
                if (otherDocument == null)
                    throw new InvalidOperationException(Pdf.Messages.NoAssociatedPdfDocument("other content"));

                // Clone content.
                PdfCloneContext cloneContext = document.BeginClone(otherDocument);

                // A self-contained provider keeps its own stream; its data is filled from
                // otherContent further down.
                if (!contentProvider.IsSelfContained)
                    contentProvider.Contents = otherContent.Contents != null ? cloneContext.GetOrClone(otherContent.Contents) : null;

                // Clone resources.
                resources = otherContent.Resources != null ? cloneContext.GetOrClone(otherContent.Resources.Source).GetOrCreateAttachedObject<PdfContentResources>() : null;
            }

            // Copy content.
            if (contentProvider.IsSelfContained)
            {
                // Extract and copy raw content stream data to this content stream.
                using (MemoryStream contentStream = otherContent.GetContentStream())
                {
                    // Copy data to content.
                    CopyDataToContent(contentProvider, contentStream, (PdfStream)contentProvider.Contents, minCompressionSize: 256);
                }
            }

            // Copy resources.
            if (contentProvider.Resources != resources)
            {
                // Reached only when the resources differ. A null source is replaced by a fresh
                // empty resources object rather than being left as null.
                contentProvider.SetResources(resources ?? PdfContentResources.Create());
            }
        }

        /// <summary>
        /// When the provider can break its content and has fewer than 5 streams, writing starts
        /// from an empty buffer and the existing streams stay in place. With 5 or more (for example
        /// an array of 6), all decoded streams are joined into the buffer and Contents is dropped,
        /// so the writer starts from the full existing content. A provider that cannot break always
        /// gets the joined existing data, and its Contents is left untouched.
        /// </summary>
        static IPdfBasicContentContext AppendBasicContentWriter(this IPdfContentProvider contentProvider)
        {
            MemoryStream contentStream;

            if (contentProvider.CanBreak)
            {
                int contentCount = GetContentCount(contentProvider);

                if (contentCount < 5)
                {
                    contentStream = new MemoryStream();
                }
                else
                {
                    // Extract content stream data.
                    contentStream = contentProvider.GetContentStream();

                    // Clear content.
                    ResetNotSelfContainedContent(contentProvider);
                }
            }
            else
            {
                // Extract content stream data.
                contentStream = contentProvider.GetContentStream();
            }

            return new PdfContentWriter(contentProvider, contentStream, new PdfContentWriterSettings());
        }

        /// <summary>
        /// Wraps the appending basic writer so that callers can write through the higher-level
        /// context, resolved against the provider's current resources.
        /// </summary>
        public static IPdfContentContext AppendContentWriter(this IPdfContentProvider contentProvider) =>
            new PdfToBasicContentContext(contentProvider.AppendBasicContentWriter(), contentProvider.Resources);

        /// <summary>
        /// Same as the settings overload, using default reader settings.
        /// </summary>
        internal static void ReadBasicContent(this IPdfContentProvider contentProvider, IPdfBasicContentContext targetBasicContext) =>
            contentProvider.ReadBasicContent(targetBasicContext, new PdfContentReaderSettings());

        /// <summary>
        /// The reader pulls streams one at a time from GetContentEnumerator and pushes each
        /// operation into targetBasicContext. The using block disposes the reader once all streams
        /// are read.
        /// </summary>
        static void ReadBasicContent(this IPdfContentProvider contentProvider, IPdfBasicContentContext targetBasicContext, PdfContentReaderSettings settings)
        {
            using (PdfContentReader basicContentReader = new PdfContentReader(contentProvider.GetContentEnumerator(), targetBasicContext, settings))
            {
                basicContentReader.Read();
            }
        }

        internal static void ReadBasicContent(this IPdfContentProvider contentProvider, IPdfBasicContentContext targetBasicContext, PdfInvalidContentOperationAction invalidOperationAction) =>
            contentProvider.ReadBasicContent(targetBasicContext, new PdfContentReaderSettings(), invalidOperationAction);

        /// <summary>
        /// Puts a validating context, at page description level and using the provider's resources,
        /// between the reader and the target, so invalid operations are handled according to
        /// invalidOperationAction.
        /// </summary>
        static void ReadBasicContent(this IPdfContentProvider contentProvider, IPdfBasicContentContext targetBasicContext, PdfContentReaderSettings settings, PdfInvalidContentOperationAction invalidOperationAction)
        {
            using (PdfBasicValidatingContentContext validatingBasicTargetContext = new PdfBasicValidatingContentContext(
                targetBasicContext,
                contentProvider.Resources,
                invalidOperationAction,
                null,
                true,
                PdfContentContextState.PageDescriptionLevel,
                default
            ))
            {
                contentProvider.ReadBasicContent(validatingBasicTargetContext, settings);
            }
        }

        internal static void ReadContent(this IPdfContentProvider contentProvider, IPdfContentContext targetContext, PdfInvalidContentOperationAction? invalidOperationAction = null) =>
            contentProvider.ReadContent(targetContext, new PdfContentReaderSettings(), invalidOperationAction);

        /// <summary>
        /// The from-basic context turns basic operations into targetContext calls. Its own
        /// invalid-operation action defaults to Simplify when settings are not strict and to
        /// Exception when they are. Validation of basic operations is added only when
        /// invalidOperationAction is given.
        /// </summary>
        public static void ReadContent(this IPdfContentProvider contentProvider, IPdfContentContext targetContext, PdfContentReaderSettings settings, PdfInvalidContentOperationAction? invalidOperationAction = null, PdfInvalidContentOperationAction? fromBasicInvalidOperationAction = null)
        {
            using (PdfFromBasicContentContext fromBasicContext = new PdfFromBasicContentContext(
                targetContext,
                contentProvider.Resources,
                fromBasicInvalidOperationAction ?? (settings.isNotStrict ? PdfInvalidContentOperationAction.Simplify : PdfInvalidContentOperationAction.Exception)
            ))
            {
                if (invalidOperationAction == null)
                {
                    contentProvider.ReadBasicContent(fromBasicContext, settings);
                }
                else
                {
                    contentProvider.ReadBasicContent(fromBasicContext, settings, invalidOperationAction.Value);
                }
            }
        }

        /// <summary>
        /// Content is reset before resources, and both happen before the writer is created, so the
        /// writer starts on an empty buffer with no old streams attached.
        /// </summary>
        internal static IPdfBasicContentContext OpenBasicContentWriter(this IPdfContentProvider contentProvider)
        {
            // Clear content & resources.
            contentProvider.ResetNotSelfContainedContent();
            // Indirect, inherited or missing resources are replaced rather than cleared; see
            // ResetResources.
            contentProvider.ResetResources();

            return new PdfContentWriter(contentProvider, new MemoryStream(), new PdfContentWriterSettings());
        }

        /// <summary>
        /// Arguments are evaluated left to right, so contentProvider.Resources is read after
        /// OpenBasicContentWriter has reset it, and the validator sees the new resources.
        /// </summary>
        internal static IPdfBasicContentContext OpenBasicContentWriter(this IPdfContentProvider contentProvider, PdfInvalidContentOperationAction invalidOperationAction)
        {
            return new PdfBasicValidatingContentContext(
                contentProvider.OpenBasicContentWriter(),
                contentProvider.Resources,
                invalidOperationAction,
                null,
                true,
                PdfContentContextState.PageDescriptionLevel,
                default
            );
        }

        /// <summary>
        /// Without an action the writer does no validation; with one, basic operations pass through
        /// the validating context first.
        /// </summary>
        public static IPdfContentContext OpenContentWriter(this IPdfContentProvider contentProvider, PdfInvalidContentOperationAction? invalidOperationAction = null) =>
            new PdfToBasicContentContext(
                invalidOperationAction == null ?
                contentProvider.OpenBasicContentWriter() :
                contentProvider.OpenBasicContentWriter(invalidOperationAction.Value),
                contentProvider.Resources
            );

        /// <summary>
        /// Does nothing when Contents is null. The first read uses default validation. If it throws
        /// for any reason, the partial elements and string data are discarded and the read is
        /// repeated with Fix for both invalid-operation actions.
        /// </summary>
        public static void ReadContentElements(this IPdfContentProvider contentProvider, PdfContentElementCollection targetElements, GemBox.Binary.ByteArrayRefBuilder stringBuffer, PdfContentFormatData initialFormatData = null)
        {
            if (contentProvider.Contents != null)
            {
                var document = contentProvider.Document;

                try
                {
                    using (PdfFromContentContext context = new PdfFromContentContext(document, initialFormatData, targetElements))
                    {
                        contentProvider.ReadContent(context, new PdfContentReaderSettings(stringBuffer));
                    }
                }
                catch (Exception)
                {
                    // Remove reported elements since they could be represented in inconsistent state.
                    targetElements.Clear();

                    // Remove unused content string data.
                    stringBuffer.EndSegment();
                    // Drops the string bytes collected by the failed attempt so that the retry
                    // starts from a compact buffer.
                    stringBuffer.TrimExcess();

                    // Try again in simplified mode.
                    using (PdfFromContentContext context = new PdfFromContentContext(document, initialFormatData, targetElements))
                    {
                        // An exception from this second attempt reaches the caller, and in that
                        // case the format cache below is not cleared.
                        contentProvider.ReadContent(context, new PdfContentReaderSettings(stringBuffer), invalidOperationAction: PdfInvalidContentOperationAction.Fix, fromBasicInvalidOperationAction: PdfInvalidContentOperationAction.Fix);
                    }
                }

                // A new collection of elements was provided - clear content formatting format sets only when neccessary.
                document.formatCache.ClearIfNeeded();
            }
        }

        /// <summary>
        /// Replaces the provider's content and resources with the serialized elements; doCompact is
        /// passed as true to the element writer.
        /// </summary>
        public static void WriteContentElements(this IPdfContentProvider contentProvider, PdfContentElementCollection elements)
        {
            PdfDocument document = contentProvider.Document;

            // Clear content, resources and other data.
            using (IPdfContentContext context = contentProvider.OpenContentWriter())
            {
                // The writer context is disposed when the using block ends, after all elements
                // have been written.
                new PdfToContentContext(document, elements, context, doCompact: true).WriteElements(elements);
            }

            // A new collection of elements was provided - clear content formatting format sets only when neccessary.
            document.formatCache.ClearIfNeeded();
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Null or non-container Contents becomes value itself. A single stream is turned into a
        /// new array [old, value]. An existing array has value appended to it.
        /// </summary>
        internal static void AddContent(this IPdfContentProvider contentProvider, PdfStream value)
        {
            PdfBasicContainer contents = contentProvider.Contents;
            switch (contents?.ObjectType)
            {
                case PdfBasicObjectType.Stream:
                    {
                        PdfArray newContentsArray = PdfArray.Create();
                        contentProvider.Contents = newContentsArray;

                        PdfCollection<PdfStream> newContentStreamCollection = newContentsArray.GetStreamCollection();
                        newContentStreamCollection.Add((PdfStream)contents);
                        newContentStreamCollection.Add(value);
                        break;
                    }
                case PdfBasicObjectType.Array:
                    {
                        PdfArray contentsArray = (PdfArray)contents;
                        // An array that is the value of an indirect object is cloned and the clone
                        // assigned, so the append does not change the indirect object itself.
                        if (contentsArray.IsValueOfIndirect)
                        {
                            contentsArray = contentsArray.Clone(true);
                            contentProvider.Contents = contentsArray;
                        }

                        contentsArray.GetStreamCollection().Add(value);
                        break;
                    }
                default:
                    contentProvider.Contents = value;
                    break;
            }
        }

        /// <summary>
        /// Reuses a stream collection already attached to the array when one exists; otherwise
        /// wraps the array with identity conversions and ContentsItemInfo.
        /// </summary>
        static PdfCollection<PdfStream> GetStreamCollection(this PdfArray array) => array.AttachedObject as PdfCollection<PdfStream> ?? new PdfItemCollection<PdfStream>(array,
            obj => (PdfStream)obj,
            stream => stream,
            ContentsItemInfo
        );

        /// <summary>
        /// Requires Contents to be a PdfStream, since it is cast directly. Opening the stream for
        /// decoded writing and disposing it at once leaves it with no data and keeps its filters.
        /// </summary>
        internal static void ResetSelfContainedContent(this IPdfContentProvider contentProvider)
        {
            PdfStream contentStream = (PdfStream)contentProvider.Contents;

            // No filtering, only clearing.
            using (contentStream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
            { }

            // Resets the stored decoded length so that it no longer reports the old size.
            contentStream.DecodedLength = null;
        }

        /// <summary>
        /// Has no effect on self-contained providers, whose stream must stay attached;
        /// ResetSelfContainedContent empties them instead.
        /// </summary>
        static void ResetNotSelfContainedContent(this IPdfContentProvider contentProvider)
        {
            // If content is self contained there is nothing to reset.
            if (!contentProvider.IsSelfContained)
            {
                if (contentProvider.Contents != null)
                {
                    contentProvider.Contents = null;
                }
            }
        }

        /// <summary>
        /// Only direct, non-inherited resources are cleared in place. Indirect or inherited ones
        /// are replaced, so objects outside this provider are left unchanged.
        /// </summary>
        static void ResetResources(this IPdfContentProvider contentProvider)
        {
            PdfContentResources resources = contentProvider.Resources;

            // If provider is without Resources, or Resources are indirect or inherited, create new (direct) empty PdfContentResources.
            if (resources == null || resources.Source.IsValueOfIndirect || contentProvider.HasInheritedResources)
            {
                contentProvider.SetResources(PdfContentResources.Create());
            }
            // If Resources are direct - clear its content.
            else
            {
                resources.Clear();
            }
        }

        /// <summary>
        /// Gives a uniform sequence of streams for all three Contents shapes; null or other types
        /// yield an empty sequence, so reading produces no operations.
        /// </summary>
        static IEnumerator<PdfStream> GetContentEnumerator(this IPdfContentProvider contentProvider)
        {
            switch (contentProvider.Contents?.ObjectType)
            {
                case PdfBasicObjectType.Array:
                    return ((PdfArray)contentProvider.Contents).GetStreamCollection().GetEnumerator();
                case PdfBasicObjectType.Stream:
                    return ((IEnumerable<PdfStream>)new[] { (PdfStream)contentProvider.Contents }).GetEnumerator();
                default:
                    return Enumerable.Empty<PdfStream>().GetEnumerator();
            }
        }

        /// <summary>
        /// For an array this counts its items, not the streams that are non-empty.
        /// </summary>
        static int GetContentCount(this IPdfContentProvider contentProvider)
        {
            switch (contentProvider.Contents?.ObjectType)
            {
                case PdfBasicObjectType.Array:
                    return ((PdfArray)contentProvider.Contents).Count;
                case PdfBasicObjectType.Stream:
                    return 1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Joins the decoded data of all content streams into one buffer and leaves its position at
        /// the end of the data. CopyDataToContent resets the position before copying.
        /// </summary>
        static MemoryStream GetContentStream(this IPdfContentProvider contentProvider)
        {
            MemoryStream contentStream = new MemoryStream();
            switch (contentProvider.Contents?.ObjectType)
            {
                case PdfBasicObjectType.Array:
                    foreach (PdfStream stream in ((PdfArray)contentProvider.Contents).GetStreamCollection())
                    {
                        // Append space after every content except the first one.
                        if (contentStream.Length > 0)
                            contentStream.WriteByte((byte)' ');

                        using (Stream stmDecoded = stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
                        {
                            stmDecoded.CopyTo(contentStream);
                        }
                    }
                    break;

                case PdfBasicObjectType.Stream:
                    using (Stream stmDecoded = ((PdfStream)contentProvider.Contents).Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
                    {
                        stmDecoded.CopyTo(contentStream);
                    }
                    break;
            }

            return contentStream;
        }

        /// <summary>
        /// Same joining as GetContentStream, but driven by the enumerator. Returns null when the
        /// total decoded length is zero, and otherwise decodes the bytes with the byte encoding.
        /// </summary>
        internal static string GetContentStreamAsString(this IPdfContentProvider contentProvider)
        {
            MemoryStream contentStream = new MemoryStream();
            IEnumerator<PdfStream> streams = contentProvider.GetContentEnumerator();
            while (streams.MoveNext())
            {
                // Append space after every content except the first one.
                if (contentStream.Length > 0)
                    contentStream.WriteByte((byte)' ');

                using (Stream stmDecoded = streams.Current.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
                {
                    stmDecoded.CopyTo(contentStream);
                }
            }

            return contentStream.Length > 0 ? Text.PdfEncodingExtensions.GetString(Text.PdfEncoding.Byte, contentStream.ToArray()) : null;
        }

        /// <summary>
        /// Null or empty text calls ClearContent, which also removes the resources. Other text is
        /// encoded with the byte encoding and written into the provider's own stream when it is
        /// self-contained, or into a new stream that CopyDataToContent then attaches.
        /// </summary>
        internal static void SetContentStreamAsString(this IPdfContentProvider contentProvider, string value, int minCompressionSize = 256)
        {
            if (string.IsNullOrEmpty(value))
            {
                contentProvider.ClearContent();
            }
            else
            {
                // Clear unlikely content.
                contentProvider.ResetNotSelfContainedContent();

                // Copy string data to stream.
                using (MemoryStream contentStream = new MemoryStream(Text.PdfEncodingExtensions.GetBytes(Text.PdfEncoding.Byte, value)))
                {
                    contentProvider.CopyDataToContent(contentStream, contentProvider.IsSelfContained ? (PdfStream)contentProvider.Contents : PdfStream.Create(), minCompressionSize);
                }
            }
        }

        // Does not clear content.
        internal static void CopyDataToContent(this IPdfContentProvider contentProvider, Stream dataStream, PdfStream contentStream, int minCompressionSize)
        {
            // Data is compressed only when it is strictly longer than minCompressionSize. With the
            // default of 256, 300 bytes get FlateDecode and exactly 256 bytes do not. Empty data
            // for a non-self-contained provider writes nothing and attaches no stream.
            long length = dataStream.Length;

            // Do nothing if we have no data and content is not self contained (stream removed with clear content).
            if (length > 0 || contentProvider.IsSelfContained)
            {
                // Compress stream if needed.
                if (length > minCompressionSize)
                {
                    // If content is self contained and it has user defined format filters (such as FlateDecode, RunLengthDecode), don't touch them.
                    // Otherwise, setup default compression filters.
                    if (!contentProvider.IsSelfContained || contentStream.Filters.Count == 0)
                    {
                        contentStream.Filters.AddFilter(PdfFilterType.FlateDecode);
                    }
                }

                // Always copy uncompressed data!
                dataStream.Position = 0;

                // Copy to content.
                using (Stream stmContent = contentStream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
                {
                    // The stream is opened in decoded state, so the raw bytes are given as decoded
                    // data and the filters set above are applied to them.
                    dataStream.CopyTo(stmContent);
                }

                // Reset
                contentStream.DecodedLength = null;


                // If content is not self contained, add it to Contents.
                if (!contentProvider.IsSelfContained)
                    contentProvider.AddContent(contentStream);
            }
        }

        #endregion
    }
}
