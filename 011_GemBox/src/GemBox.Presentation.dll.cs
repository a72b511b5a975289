/// <summary>
/// Manages the content of a shape whose fill is empty, a single PdfStream or an array of
/// PdfStreams, and separately maps Unicode code points to values through a compact table. The read
/// paths (validation, enumeration, buffer and text reads) treat a lone stream and each array
/// element alike, and the buffer and text reads join decoded bytes with one space. The write paths
/// build a BufferedContentWriter or ContentStream over the shape, sometimes wrapped in a
/// FilteringGraphicsContext, and feed it from a reader, a replayed operation list or raw bytes. The
/// shape's IsVisible flag decides throughout whether an existing stream is rewritten in place or
/// the fill is dropped and rebuilt by appending new streams. TrieLookup reads its uint table from a
/// stream, writes it back in the same layout, and resolves a code point through one to three index
/// levels.
/// </summary>
internal static class StreamContentExtensions {
    /// <summary>
    /// Descriptor for the typed stream view that GetStreams builds when an array carries no typed
    /// view of its own.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ColumnDescriptor StreamArrayDescriptor = new ColumnDescriptor(PdfObjectTypeMask.Stream, 86, ResolutionMode.Required, default(System.Nullable<ResolutionMode>));

    /// <summary>
    /// A single stream reports its own IsValid. An array is invalid as soon as any element fails.
    /// An empty fill or any other object type counts as valid.
    /// </summary>
    public static bool AllStreamsAreValid(this IShapeFormat shape) {
        Serialization2 content = shape.GetFill();
        switch (content?.GetObjectType()) {
            case PdfObjectType.Stream:
                return ((PdfStream)content).IsValid();
            case PdfObjectType.Array:
                // The using block disposes the struct enumerator even on the early false return.
                using (PdfCollection<PdfStream>.Enumerator2 enumerator = GetStreams((PdfArray)content).GetStructEnumerator()) {
                    while (enumerator.MoveNext()) {
                        if (!enumerator.Current.IsValid()) {
                            return false;
                        }
                    }
                }
                return true;
        }
        return true;
    }

    /// <summary>
    /// A visible shape keeps its stream object but has its decoded data emptied; otherwise the
    /// whole fill is dropped. The style is cleared in both cases.
    /// </summary>
    public static void ClearContent(this IShapeFormat shape) {
        if (shape.IsVisible()) {
            ResetEncodedStream(shape);
        } else {
            RemoveContent(shape);
        }
        shape.ApplyStyle(null);
    }

    /// <summary>
    /// Chooses the starting bytes of the writer's buffer. A locked shape with fewer than 5 streams
    /// starts empty and leaves its streams alone. A locked shape with, say, 7 streams has all of
    /// them merged into the buffer and then drops the fill. An unlocked shape has its content
    /// copied into the buffer, but the fill is not removed here.
    /// </summary>
    private static BufferedContentWriter CreateBufferedWriter(this IShapeFormat shape) {
        System.IO.MemoryStream buffer;
        if (shape.IsLocked()) {
            if (CountStreams(shape) < 5) {
                buffer = new System.IO.MemoryStream();
            } else {
                buffer = ReadAllStreams(shape);
                RemoveContent(shape);
            }
        } else {
            buffer = ReadAllStreams(shape);
        }
        return new BufferedContentWriter(shape, buffer, new WriterSettings());
    }

    public static IContentStream CreateWriter(this IShapeFormat shape) {
        return new ContentStream(CreateBufferedWriter(shape), shape.GetNodeFactory());
    }

    internal static void WriteContent(this IShapeFormat shape, IGraphicsContext context) {
        WriteContent(shape, context, new WriteOptions(null, null, false));
    }

    /// <summary>
    /// The processor pulls streams in fill order and replays them into the context; it is disposed
    /// even when processing throws.
    /// </summary>
    private static void WriteContent(this IShapeFormat shape, IGraphicsContext context, WriteOptions options) {
        ContentStreamProcessor processor = new ContentStreamProcessor(EnumerateStreams(shape), context, options);
        try {
            processor.Process();
        } finally {
            ((System.IDisposable)processor).Dispose();
        }
    }

    internal static void WriteContent(this IShapeFormat shape, IGraphicsContext context, ErrorRecovery recovery) {
        WriteContent(shape, context, new WriteOptions(null, null, false), recovery, null);
    }

    /// <summary>
    /// The filter is told whether the target is plain shape content or a text body, depending on
    /// whether GetTextBody returns null.
    /// </summary>
    private static void WriteContent(this IShapeFormat shape, IGraphicsContext context, WriteOptions options, ErrorRecovery recovery, IResourceProvider resources) {
        using (FilteringGraphicsContext filter = new FilteringGraphicsContext(context, shape.GetNodeFactory(), recovery, resources, shape.IsEnabled(), shape.GetTextBody() == null ? ContentKind.Shape : ContentKind.TextBody)) {
            WriteContent(shape, filter, options);
        }
    }

    internal static void WriteFromReader(this IShapeFormat shape, IContentStream source, System.Nullable<ErrorRecovery> recovery) {
        WriteFromReader(shape, source, new WriteOptions(null, null, false), recovery, default(System.Nullable<ErrorRecovery>));
    }

    /// <summary>
    /// When readerRecovery is null, the reader's mode follows options.IsStrict: Strict if it is
    /// set, Lenient otherwise. When recovery is null, content goes straight to the adapter with no
    /// filter. Otherwise the source also serves as resource provider, but only if it implements
    /// IResourceProvider.
    /// </summary>
    public static void WriteFromReader(this IShapeFormat shape, IContentStream source, WriteOptions options, System.Nullable<ErrorRecovery> recovery, System.Nullable<ErrorRecovery> readerRecovery) {
        ContentStreamAdapter adapter = new ContentStreamAdapter(source, shape.GetNodeFactory(), readerRecovery.GetValueOrDefault(options.IsStrict ? ErrorRecovery.Strict : ErrorRecovery.Lenient));
        try {
            if (!recovery.HasValue) {
                WriteContent(shape, adapter, options);
                return;
            }
            WriteContent(shape, adapter, options, recovery.Value, source as IResourceProvider);
        } finally {
            ((System.IDisposable)adapter).Dispose();
        }
    }

    /// <summary>
    /// The fill is removed first (only when not visible) and the buffer starts empty, so nothing
    /// already in the fill is carried into this writer, unlike CreateBufferedWriter.
    /// </summary>
    internal static IGraphicsContext OpenWriteStream(this IShapeFormat shape) {
        RemoveContent(shape);
        EnsureNodeFactory(shape);
        return new BufferedContentWriter(shape, new System.IO.MemoryStream(), new WriterSettings());
    }

    internal static IGraphicsContext OpenWriteStream(this IShapeFormat shape, ErrorRecovery recovery) {
        return new FilteringGraphicsContext(OpenWriteStream(shape), shape.GetNodeFactory(), recovery, null, shape.IsEnabled(), shape.GetTextBody() == null ? ContentKind.Shape : ContentKind.TextBody);
    }

    /// <summary>
    /// A null recovery gives a plain writer; a value wraps it in a FilteringGraphicsContext using
    /// that recovery mode.
    /// </summary>
    public static IContentStream CreateFilteredWriter(this IShapeFormat shape, System.Nullable<ErrorRecovery> recovery) {
        return new ContentStream(!recovery.HasValue ? OpenWriteStream(shape) : OpenWriteStream(shape, recovery.Value), shape.GetNodeFactory());
    }

    /// <summary>
    /// Does nothing when the shape has no fill. The first pass uses default recovery. If anything
    /// throws, the partial results in operations and state are discarded and a second pass runs
    /// with Fix recovery for both reader and filter, resolving every choice by taking the first
    /// offered option.
    /// </summary>
    public static void ReplaceContentWithFallback(this IShapeFormat shape, OperationList operations, ContentState state, INodeKey key, bool strict) {
        if (shape.GetFill() != null) {
            Document2 document = shape.GetEffects();
            try {
                OperationCollector collector = new OperationCollector(document, key, operations);
                try {
                    WriteFromReader(shape, collector, new WriteOptions(state, null, strict), default(System.Nullable<ErrorRecovery>), default(System.Nullable<ErrorRecovery>));
                } finally {
                    ((System.IDisposable)collector).Dispose();
                }
            } catch {
                // Both the collected operations and the state must be reset, or the retry would
                // append to output from the failed pass.
                operations.Clear();
                state.Reset();
                state.ClearResources();
                OperationCollector retryCollector = new OperationCollector(document, key, operations);
                try {
                    WriteFromReader(shape, retryCollector, new WriteOptions(state, (sender, args) => args.Select(args.GetOptions()[0]), strict), new System.Nullable<ErrorRecovery>(ErrorRecovery.Fix), new System.Nullable<ErrorRecovery>(ErrorRecovery.Fix));
                } finally {
                    ((System.IDisposable)retryCollector).Dispose();
                }
            }
            // Reached after either pass, unless the retry throws as well.
            document.Cache.Flush();
        }
    }

    /// <summary>
    /// Replays operations into an unfiltered writer, which is disposed before the document cache is
    /// flushed.
    /// </summary>
    public static void ApplyStreamOperation(this IShapeFormat shape, OperationList operations, INodeKey key) {
        Document2 document = shape.GetEffects();
        IContentStream writer = CreateFilteredWriter(shape, default(System.Nullable<ErrorRecovery>));
        try {
            new OperationReplayer(document, operations, writer, true, key).Replay(operations);
        } finally {
            if (writer != null) {
                writer.Dispose();
            }
        }
        document.Cache.Flush();
    }

    /// <summary>
    /// An empty fill becomes the stream itself. A single stream is turned into a two-element array
    /// [old, new]. An existing array gets the stream appended.
    /// </summary>
    internal static void AppendStream(this IShapeFormat shape, PdfStream stream) {
        Serialization2 content = shape.GetFill();
        PdfArray array;
        switch (content?.GetObjectType()) {
            case PdfObjectType.Stream:
                array = PdfArray.Create();
                shape.SetFill(array);
                PdfCollection<PdfStream> streams = GetStreams(array);
                streams.Add((PdfStream)content);
                streams.Add(stream);
                return;
            case PdfObjectType.Array:
                array = (PdfArray)content;
                // A read-only array is replaced by a clone that is set as the fill before
                // appending, so the original is left untouched.
                if (array.IsReadOnly()) {
                    array = array.Clone(true);
                    shape.SetFill(array);
                }
                GetStreams(array).Add(stream);
                return;
        }
        shape.SetFill(stream);
    }

    /// <summary>
    /// Reuses the array's own typed view when it is a stream collection; otherwise wraps the array
    /// with casting accessors.
    /// </summary>
    private static PdfCollection<PdfStream> GetStreams(this PdfArray array) {
        PdfCollection<PdfStream> streams = array.TypedView as PdfCollection<PdfStream>;
        if (streams == null) {
            streams = new TypedArrayView<PdfStream>(array, item => (PdfStream)item, stream => stream, StreamArrayDescriptor);
        }
        return streams;
    }

    /// <summary>
    /// Expects the fill to be a single PdfStream, or the cast fails. Opening for write and
    /// disposing without writing leaves the decoded data empty, and Commit then finalizes that
    /// empty content.
    /// </summary>
    internal static void ResetEncodedStream(this IShapeFormat shape) {
        PdfStream stream = (PdfStream)shape.GetFill();
        using (stream.Open(StreamAccess.Write, DataEncoding.Decoded, StreamOpenMode.Default)) {
        }
        stream.Commit(default(System.Nullable<int>));
    }

    /// <summary>
    /// Only a fill that is not visible is ever dropped; visible content is always kept.
    /// </summary>
    private static void RemoveContent(this IShapeFormat shape) {
        if (!shape.IsVisible() && shape.GetFill() != null) {
            shape.SetFill(null);
        }
    }

    /// <summary>
    /// Applies only to shapes without a text body. A null factory, a read-only source or a hidden
    /// shape gets a new factory; otherwise the existing one is invalidated.
    /// </summary>
    private static void EnsureNodeFactory(this IShapeFormat shape) {
        INodeFactory factory = shape.GetNodeFactory();
        if (shape.GetTextBody() == null) {
            if (factory == null || factory.Source.IsReadOnly() || shape.IsHidden()) {
                shape.ApplyStyle(INodeFactory.Create(false));
                return;
            }
            factory.Invalidate();
        }
    }

    /// <summary>
    /// Always returns an enumerator: one item for a single stream, the array's elements, or an
    /// empty sequence for anything else.
    /// </summary>
    private static System.Collections.Generic.IEnumerator<PdfStream> EnumerateStreams(this IShapeFormat shape) {
        Serialization2 content = shape.GetFill();
        switch (content?.GetObjectType()) {
            case PdfObjectType.Stream:
                return ((System.Collections.Generic.IEnumerable<PdfStream>)new PdfStream[] { (PdfStream)content }).GetEnumerator();
            case PdfObjectType.Array:
                return GetStreams((PdfArray)content).GetStructEnumerator();
        }
        return ((System.Collections.Generic.IEnumerable<PdfStream>)System.Array.Empty<PdfStream>()).GetEnumerator();
    }

    /// <summary>
    /// Gives 0 for an empty fill, 1 for a single stream, and the element count for an array.
    /// </summary>
    private static int CountStreams(this IShapeFormat shape) {
        Serialization2 content = shape.GetFill();
        switch (content?.GetObjectType()) {
            case PdfObjectType.Stream:
                return 1;
            case PdfObjectType.Array:
                return ((PdfArray)content).Count;
        }
        return 0;
    }

    /// <summary>
    /// A space goes between chunks only once the buffer has bytes, so empty streams add no leading
    /// space. For streams "q", "" and "Q" the result is "q" then "q " then "q  Q". The returned
    /// buffer's position is left at its end.
    /// </summary>
    private static System.IO.MemoryStream ReadAllStreams(this IShapeFormat shape) {
        System.IO.MemoryStream buffer = new System.IO.MemoryStream();
        Serialization2 content = shape.GetFill();
        switch (content?.GetObjectType()) {
            case PdfObjectType.Stream:
                using (System.IO.Stream source = ((PdfStream)content).Open(StreamAccess.Read, DataEncoding.Decoded, StreamOpenMode.Default)) {
                    source.CopyTo(buffer);
                }
                break;
            case PdfObjectType.Array:
                using (PdfCollection<PdfStream>.Enumerator2 enumerator = GetStreams((PdfArray)content).GetStructEnumerator()) {
                    while (enumerator.MoveNext()) {
                        PdfStream stream = enumerator.Current;
                        if (buffer.Length > 0L) {
                            buffer.WriteByte((byte)' ');
                        }
                        using (System.IO.Stream source = stream.Open(StreamAccess.Read, DataEncoding.Decoded, StreamOpenMode.Default)) {
                            source.CopyTo(buffer);
                        }
                    }
                }
                break;
        }
        return buffer;
    }

    /// <summary>
    /// Returns null when there are no streams or every stream decodes to zero bytes; otherwise the
    /// joined bytes are decoded with the default text encoding.
    /// </summary>
    internal static string ReadContentAsText(this IShapeFormat shape) {
        System.IO.MemoryStream buffer = new System.IO.MemoryStream();
        System.Collections.Generic.IEnumerator<PdfStream> streams = EnumerateStreams(shape);
        while (streams.MoveNext()) {
            if (buffer.Length > 0L) {
                buffer.WriteByte((byte)' ');
            }
            using (System.IO.Stream source = streams.Current.Open(StreamAccess.Read, DataEncoding.Decoded, StreamOpenMode.Default)) {
                source.CopyTo(buffer);
            }
        }
        if (buffer.Length <= 0L) {
            return null;
        }
        return TextEncoderExtensions.Decode((ITextEncoder)DefaultEncodings.GetInstance(), buffer.ToArray());
    }

    /// <summary>
    /// Null or empty text clears the content. Otherwise the encoded bytes go into the existing
    /// stream if the shape is visible, or into a new stream that becomes the fill.
    /// </summary>
    internal static void SetContentFromString(this IShapeFormat shape, string text, int compressionThreshold) {
        if (string.IsNullOrEmpty(text)) {
            ClearContent(shape);
            return;
        }
        RemoveContent(shape);
        System.IO.MemoryStream data = new System.IO.MemoryStream(TextEncoderExtensions.Encode((ITextEncoder)DefaultEncodings.GetInstance(), System.MemoryExtensions.AsSpan(text)));
        try {
            WriteStreamContent(shape, data, shape.IsVisible() ? (PdfStream)shape.GetFill() : PdfStream.Create(), compressionThreshold);
        } finally {
            ((System.IDisposable)data).Dispose();
        }
    }

    /// <summary>
    /// Nothing happens when data is empty and the shape is not visible. Compression needs the
    /// length to be strictly greater than the threshold: with a threshold of 100, 250 bytes add
    /// FlateDecode and 100 bytes do not. A visible stream that already has filters gets no extra
    /// filter.
    /// </summary>
    internal static void WriteStreamContent(this IShapeFormat shape, System.IO.Stream data, PdfStream stream, int compressionThreshold) {
        long length = data.Length;
        if (length > 0L || shape.IsVisible()) {
            if (length > compressionThreshold) {
                if (!shape.IsVisible() || stream.GetFilters().Count == 0) {
                    stream.GetFilters().AddFilter(FilterType.FlateDecode);
                }
            }
            // The source may have just been written, so it is rewound before copying.
            data.Position = 0L;
            using (System.IO.Stream target = stream.Open(StreamAccess.Write, DataEncoding.Decoded, StreamOpenMode.Default)) {
                data.CopyTo(target);
            }
            stream.Commit(default(System.Nullable<int>));
            // A new stream for a shape that is not visible only reaches the fill through
            // AppendStream, after Commit.
            if (!shape.IsVisible()) {
                AppendStream(shape, stream);
            }
        }
    }
}
/// <summary>
/// Read-only code-point lookup table in which index entries hold data offsets divided by 4, with
/// each data block covering 32 consecutive code points.
/// </summary>
internal sealed class TrieLookup {
    private uint[] Data;
    /// <summary>
    /// Code points at or above this value all share a single slot.
    /// </summary>
    private int HighStart;
    private readonly uint DefaultValue;
    /// <summary>
    /// Layout: HighStart, DefaultValue and the entry count as Int32 values, then every entry as an
    /// Int32 inside a Deflate stream. The inflater leaves the input open so the caller still owns
    /// it.
    /// </summary>
    public TrieLookup(System.IO.Stream input) {
        HighStart = StreamHelper.ReadInt32(input);
        DefaultValue = (uint)StreamHelper.ReadInt32(input);
        Data = new uint[StreamHelper.ReadInt32(input)];
        System.IO.Compression.DeflateStream inflater = new System.IO.Compression.DeflateStream(input, System.IO.Compression.CompressionMode.Decompress, true);
        try {
            for (int i = 0; i < Data.Length; i++) {
                Data[i] = (uint)StreamHelper.ReadInt32(inflater);
            }
        } finally {
            ((System.IDisposable)inflater).Dispose();
        }
    }
    internal TrieLookup(uint[] data, int highStart, uint defaultValue) {
        Data = data;
        HighStart = highStart;
        DefaultValue = defaultValue;
    }
    public static TrieLookup LoadFromResource(System.Reflection.Assembly assembly, string resourceName) {
        using (System.IO.Stream stream = assembly.GetManifestResourceStream(resourceName)) {
            return new TrieLookup(stream);
        }
    }
    /// <summary>
    /// Mirrors the constructor's layout. Disposing the deflater flushes the compressed data but
    /// leaves output open.
    /// </summary>
    internal void Save(System.IO.Stream output) {
        StreamHelper.WriteInt32(output, HighStart);
        StreamHelper.WriteInt32(output, (int)DefaultValue);
        StreamHelper.WriteInt32(output, Data.Length);
        System.IO.Compression.DeflateStream deflater = new System.IO.Compression.DeflateStream(output, System.IO.Compression.CompressionLevel.Optimal, true);
        try {
            for (int i = 0; i < Data.Length; i++) {
                StreamHelper.WriteInt32(deflater, (int)Data[i]);
            }
        } finally {
            ((System.IDisposable)deflater).Dispose();
        }
    }
    public uint GetCodePointValue(int codePoint) {
        // Anything outside 0 to 0x10FFFF, the Unicode range, gets the default value.
        if (codePoint < 0 || codePoint > 1114111) {
            return DefaultValue;
        }
        int index;
        // Covers the BMP except 0xD800 to 0xDBFF. For 65, Data[65 >> 5] = Data[2] is shifted left
        // 2 and offset by 65 & 31 = 1.
        if (codePoint < 55296 || codePoint > 56319 && codePoint <= 65535) {
            index = ((int)Data[codePoint >> 5] << 2) + (codePoint & 31);
            return Data[index];
        }
        if (codePoint <= 65535) {
            // 0xD800 to 0xDBFF use a separate 32-entry index starting at 2048, just after the
            // 65536 / 32 BMP entries. For 0xD805, (0xD805 - 0xD800) >> 5 = 0 selects Data[2048],
            // and the offset is 5.
            index = ((int)Data[2048 + (codePoint - 55296 >> 5)] << 2) + (codePoint & 31);
            return Data[index];
        }
        if (codePoint < HighStart) {
            // Supplementary code points below HighStart take three steps. For 0x1F600 (128512):
            // Data[2080 + 62], then that entry plus (4016 & 63) = 48, then that value shifted left
            // 2 plus 128512 & 31 = 0.
            index = (int)Data[2080 + (codePoint >> 11)];
            index = (int)Data[index + (codePoint >> 5 & 63)];
            index = (index << 2) + (codePoint & 31);
            return Data[index];
        }
        return Data[Data.Length - 4];
    }
}
