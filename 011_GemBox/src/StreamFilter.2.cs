/*
 * Base for the decode filters of a PDF stream, where each filter is identified by its position in
 * a FilterCollection. Create maps a FilterName to a concrete filter, and GetFilterType maps a
 * filter type back to its name. The constructor records the name stored at that position, and
 * every accessor calls VerifyUnchanged to confirm the collection still holds that name there. The
 * nested deferred streams buffer a whole stream in memory and hand it to a processor in one step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal abstract class StreamFilter {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FilterCollection source;

    /// <summary>
    /// Position in the source collection; together with the collection reference it forms the
    /// filter's identity for Equals.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int index;

    /// <summary>
    /// Name captured at construction, against which VerifyUnchanged compares the collection's
    /// current entry.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly BinarySequence name;

    public abstract FilterName FilterType { get; }

    internal abstract bool CanDecode(
        StreamAccess access);

    internal abstract System.IO.Stream Decode(
        StreamAccess access,
        System.IO.Stream stream,
        PdfStream owner);

    /// <summary>
    /// Keys are exact runtime types, so GetFilterType finds only these types and not their
    /// subclasses.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<System.Type, FilterName> filterTypes = new() {
        [typeof(iop)] = FilterName.ASCIIHexDecode,
        [typeof(bqh)] = FilterName.ASCII85Decode,
        [typeof(ayr)] = FilterName.LZWDecode,
        [typeof(FlateFilter)] = FilterName.FlateDecode,
        [typeof(azb)] = FilterName.RunLengthDecode,
        [typeof(CcittFilter)] = FilterName.CCITTFaxDecode,
        [typeof(eyp)] = FilterName.JBIG2Decode,
        [typeof(DctImageFilter)] = FilterName.DCTDecode,
        [typeof(bh)] = FilterName.JPXDecode,
        [typeof(ContentType)] = FilterName.Crypt
    };

    /// <summary>
    /// A type that is not in the map yields FilterName.Unknown rather than an exception.
    /// </summary>
    internal static FilterName GetFilterType(
        Type type) {
        if (!filterTypes.TryGetValue(
            type,
            out FilterName filterName)) {
            return FilterName.Unknown;
        }

        return filterName;
    }

    /// <summary>
    /// Every name without a case of its own, including Unknown, gets a gfv filter, so Create never
    /// returns null.
    /// </summary>
    internal static StreamFilter Create(
        FilterName filterName,
        FilterCollection filters,
        int position) {
        switch (filterName) {
        case FilterName.ASCIIHexDecode: {
            return new iop(
                filters,
                position
            );
        }
        case FilterName.ASCII85Decode: {
            return new bqh(
                filters,
                position
            );
        }
        case FilterName.LZWDecode: {
            return new ayr(
                filters,
                position
            );
        }
        case FilterName.FlateDecode: {
            return new FlateFilter(
                filters,
                position
            );
        }
        case FilterName.RunLengthDecode: {
            return new azb(
                filters,
                position
            );
        }
        case FilterName.CCITTFaxDecode: {
            return new CcittFilter(
                filters,
                position
            );
        }
        case FilterName.JBIG2Decode: {
            return new eyp(
                filters,
                position
            );
        }
        case FilterName.DCTDecode: {
            return new DctImageFilter(
                filters,
                position
            );
        }
        case FilterName.JPXDecode: {
            return new bh(
                filters,
                position
            );
        }
        case FilterName.Crypt: {
            return new ContentType(
                filters,
                position
            );
        }
        default: {
            return new gfv(
                filters,
                position
            );
        }
        }
    }

    internal FilterCollection GetSource() {
        VerifyUnchanged();
        return source;
    }

    internal int GetIndex() {
        VerifyUnchanged();
        return index;
    }

    internal BinarySequence GetName() {
        VerifyUnchanged();
        return name;
    }

    /// <summary>
    /// Parameters come from akge, which may yield null, as IsEmpty allows.
    /// </summary>
    internal PdfDictionary GetParameters() {
        VerifyUnchanged();
        return source.akge(index);
    }

    /// <summary>
    /// Unlike GetParameters, this goes through the collection's GetOrCreateExtra for the same
    /// index.
    /// </summary>
    private protected PdfDictionary ReadParameters() {
        VerifyUnchanged();
        return source.GetOrCreateExtra(index);
    }

    /// <summary>
    /// A filter counts as empty when it has no parameters dictionary or the dictionary has no
    /// entries.
    /// </summary>
    internal virtual bool IsEmpty() {
        PdfDictionary parameters = GetParameters();
        return parameters == null || parameters.Count == 0;
    }

    private protected StreamFilter(
        FilterCollection filters,
        int position) {
        source = filters;
        index = position;
        // Reads the name at this position once; later checks compare against this value.
        name = source.akga(index);
    }

    private protected System.Exception CreateNotSupported(
        StreamAccess access) {
        // The message is chosen by access: Read gets one text and every other access gets the
        // other, each formatted with the filter name.
        return new System.NotSupportedException(
            MessageFormatter2.nyv(
                access == StreamAccess.Read ?
                    StringTable.bvwc(-1061101791) :
                    StringTable.bvwc(-1060719203),
                name
            )
        );
    }

    private protected PdfDictionary ReadParameters(
        ref PdfDictionary parameters) {
        // The first call fills the caller's field, and later calls reuse it without asking the
        // collection again.
        return parameters ?? (parameters = ReadParameters());
    }

    private protected void VerifyUnchanged() {
        // If the collection's entry at this index now has a different name, the filter no longer
        // matches its position and every accessor throws.
        if (!name.Equals(source.akga(index))) {
            throw new InvalidOperationException(
                MessageFormatter2.nyn(
                    index,
                    FilterType
                )
            );
        }
    }

    public sealed override bool Equals(
        object obj) {
        StreamFilter other = obj as StreamFilter;
        // Two filters of different subclasses at the same position in the same collection instance
        // compare equal.
        return other != null && IsSameAs(other);
    }

    private bool IsSameAs(
        StreamFilter other) {
        if (other == null) {
            return false;
        }

        return ReferenceEquals(source, other.source) && index == other.index;
    }

    public sealed override int GetHashCode() {
        // Hashing by index alone keeps equal filters, which share an index, hashing alike.
        return index;
    }

    public sealed override string ToString() {
        FilterName filterName = FilterType;
        // Unknown filters report the raw name from the stream; known ones report their enum name.
        if (filterName == FilterName.Unknown) {
            return name.ToString();
        }

        return filterName.ToString();
    }

    /// <summary>
    /// Write only appends to an in-memory buffer; nothing reaches the stream returned by
    /// rXtT9QllJ71Ea7rFnYRhU5() until Dispose(true) rewinds the buffer and runs the processor once
    /// over all of it.
    /// </summary>
    private protected sealed class DeferredWriteStream : czw {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.IO.MemoryStream buffer = new System.IO.MemoryStream();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly StreamFilter.IWriteProcessor processor;

        public DeferredWriteStream(
            System.IO.Stream stream,
            StreamFilter.IWriteProcessor processor)
            : base(
                stream,
                false
            ) {
            this.processor = processor;
        }

        public override void Write(
            byte[] data,
            int offset,
            int count) {
            buffer.Write(
                data,
                offset,
                count
            );
        }

        protected override void Dispose(
            bool disposing) {
            if (disposing &&
                buffer != null) {
                buffer.Position = 0L;
                processor.Process(
                    buffer,
                    rXtT9QllJ71Ea7rFnYRhU5()
                );

                buffer.Dispose();
                // Setting the buffer to null makes a second Dispose skip processing, and a
                // Dispose(false) call skips it as well.
                buffer = null;
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The first Read runs the processor over the whole input into memory, and every later Read is
    /// served from that buffer, returning 0 once it is exhausted.
    /// </summary>
    private protected sealed class DeferredReadStream : StreamWrapper {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.IO.MemoryStream buffer;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly StreamFilter.IReadProcessor processor;

        public DeferredReadStream(
            System.IO.Stream stream,
            StreamFilter.IReadProcessor processor)
            : base(
                stream,
                false) {
            this.processor = processor;
        }

        public override int Read(
            byte[] data,
            int offset,
            int count) {
            if (buffer == null) {
                processor.ProcessRead(
                    rXtT9QllJ71Ea7rFnYRhU5(),
                    buffer = new System.IO.MemoryStream()
                );

                buffer.Position = 0L;
            }

            return buffer.Read(
                data,
                offset,
                count
            );
        }
    }

    /// <summary>
    /// Only Read and Write get a wrapper; any other access returns null, which callers must handle.
    /// </summary>
    private protected static System.IO.Stream CreateStreamWrapper(
        StreamAccess access,
        System.IO.Stream stream) {
        switch (access) {
        case StreamAccess.Read: {
            return new bou(
                stream,
                false
            );
        }
        case StreamAccess.Write: {
            return new dlq(
                stream,
                false
            );
        }
        default: {
            return null;
        }
        }
    }

    private protected interface IWriteProcessor {
        void Process(
            System.IO.Stream input,
            System.IO.Stream output);
    }

    private protected interface IReadProcessor {
        void ProcessRead(
            System.IO.Stream input,
            System.IO.Stream output);
    }
}
