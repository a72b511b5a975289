/*
 * Base type for a filter entry that acts as a live view of one slot in a PdfFilterCollection. It
 * stores only the collection, the position and the name seen when it was made. Each accessor
 * re-checks through Verify that the slot still holds that name, and throws once the name there has
 * changed. Subclasses choose the stream modes they accept in CanOpen and build the wrapping stream
 * in Open, most of them by pairing the shared ReadOnlyStream with a decoder. Create maps a filter
 * type to its subclass, and GetPdfFilterType maps a subclass back to its type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using GemBox.IO;
using GemBox.Pdf.Objects;

#pragma warning disable 1591

namespace GemBox.Pdf.Filters {

/// <summary>
/// Serves as a base for all PDF filter types.
/// </summary>
[DebuggerDisplay("{ToString(),nq}", Type = "{FilterType,nq}")]
internal abstract class PdfFilter {

    #region Static fields

    /// <summary>
    /// Maps each concrete filter class to its filter type for AddFilter&lt;T&gt;. Classes absent
    /// from the map, PdfUnknownFilter among them, resolve to Unknown.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly IDictionary<Type, PdfFilterType> filterTypes = new Dictionary<Type, PdfFilterType>() {
        { typeof(PdfASCIIHexDecodeFilter), PdfFilterType.ASCIIHexDecode },
        { typeof(PdfASCII85DecodeFilter),  PdfFilterType.ASCII85Decode  },
        { typeof(PdfLZWDecodeFilter),      PdfFilterType.LZWDecode      },
        { typeof(PdfFlateDecodeFilter),    PdfFilterType.FlateDecode    },
        { typeof(PdfRunLengthDecodeFilter),PdfFilterType.RunLengthDecode},
        { typeof(PdfCCITTFaxDecodeFilter), PdfFilterType.CCITTFaxDecode },
        { typeof(PdfJBIG2DecodeFilter),    PdfFilterType.JBIG2Decode    },
        { typeof(PdfDCTDecodeFilter),      PdfFilterType.DCTDecode      },
        { typeof(PdfJPXDecodeFilter),      PdfFilterType.JPXDecode      },
        { typeof(PdfCryptFilter),          PdfFilterType.Crypt          }
    };

    #endregion

    #region Fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfFilterCollection parent;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Int32 index;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfName name;

    #endregion

    #region Constructors

    /// <summary>
    /// The name is looked up once here and becomes the reference value that Verify compares against
    /// on every later access.
    /// </summary>
    private protected PdfFilter(PdfFilterCollection parent, Int32 index) {
        this.parent = parent;
        this.index  = index;

        this.name = this.parent.GetFilterName(this.index);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Parent, Index, Name and DecodeParms all call Verify first, so each throws
    /// InvalidOperationException once the slot no longer holds the captured name.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfFilterCollection Parent {
        get {
            this.Verify();
            return this.parent;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal Int32 Index {
        get {
            this.Verify();
            return this.index;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfName Name {
        get {
            this.Verify();
            return this.name;
        }
    }

    [Obfuscation]
    public abstract PdfFilterType FilterType { get; }

    /// <summary>
    /// Read from the collection on each access rather than cached, so it reflects edits. It is null
    /// when the slot has no dictionary.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfDictionary DecodeParms {
        get {
            this.Verify();
            return this.parent.GetDecodeParmsDictionary(this.index);
        }
    }

    #endregion

    #region Methods

    internal abstract Boolean CanOpen(PdfStreamDataMode mode);

    internal abstract Stream Open(PdfStreamDataMode mode, Stream baseStream, PdfStream parentStream);

    /// <summary>
    /// Returns a dictionary that is already stored in the collection and may be written to.
    /// Read-only or absent dictionaries are replaced first by GetEditableDecodeParmsDictionary.
    /// </summary>
    private protected PdfDictionary GetEditableDecodeParms() {
        this.Verify();
        return this.parent.GetEditableDecodeParmsDictionary(this.index);
    }

    /// <summary>
    /// True when there is nothing worth keeping, meaning the parameters are absent or an empty
    /// dictionary, and the collection then clears the entry. Overrides can return false to keep an
    /// empty dictionary.
    /// </summary>
    internal virtual Boolean OptimizeDecodeParms() {
        PdfDictionary decodeParms = this.DecodeParms;
        return decodeParms == null || decodeParms.Count == 0;
    }

    /// <summary>
    /// The message says Decoding for Read and Encoding for any other mode. It uses the captured
    /// name, so unknown filters are reported by their raw PDF name.
    /// </summary>
    private protected Exception CreateOpenNotSupportedException(PdfStreamDataMode mode) {
        return new NotSupportedException(
            Messages.PdfFilterOpenNotSupported(mode == PdfStreamDataMode.Read ? "Decoding" : "Encoding", this.name)
        );
    }

    /// <summary>
    /// Fetches the editable dictionary once and caches it in the caller's variable. Repeated calls
    /// within one operation then reuse the same instance, and the collection is touched only on the
    /// first call.
    /// </summary>
    private protected PdfDictionary GetEditableDecodeParms(ref PdfDictionary editableDecodeParms) {
        return editableDecodeParms ?? (editableDecodeParms = this.GetEditableDecodeParms());
    }

    /// <summary>
    /// Compares by name only. After an insert or removal shifts entries, a filter whose index now
    /// holds a different name throws. One whose index holds an equal name keeps working against the
    /// new entry.
    /// </summary>
    private protected void Verify() {
        if (!this.name.Equals(this.parent.GetFilterName(this.index)))
            throw new InvalidOperationException(Messages.PdfFilterIsInvalid(this.index, this.FilterType));
    }

    internal static PdfFilterType GetPdfFilterType(Type filterType) {
        PdfFilterType result;
        if (!filterTypes.TryGetValue(filterType, out result)) return PdfFilterType.Unknown;
        return result;
    }

    /// <summary>
    /// Builds a new instance on every call, so two filters for the same slot are distinct objects
    /// that still compare equal through Equals. Any type not listed, Unknown included, yields
    /// PdfUnknownFilter.
    /// </summary>
    internal static PdfFilter Create(PdfFilterType filterType, PdfFilterCollection parent, Int32 index) {
        switch (filterType) {
            case PdfFilterType.ASCIIHexDecode: return new PdfASCIIHexDecodeFilter(parent, index);
            case PdfFilterType.ASCII85Decode : return new PdfASCII85DecodeFilter (parent, index);
            case PdfFilterType.LZWDecode     : return new PdfLZWDecodeFilter     (parent, index);
            case PdfFilterType.FlateDecode   : return new PdfFlateDecodeFilter   (parent, index);

            case PdfFilterType.RunLengthDecode  : return new PdfRunLengthDecodeFilter (parent, index);
            case PdfFilterType.CCITTFaxDecode   : return new PdfCCITTFaxDecodeFilter  (parent, index);
            case PdfFilterType.JBIG2Decode      : return new PdfJBIG2DecodeFilter     (parent, index);
            case PdfFilterType.DCTDecode        : return new PdfDCTDecodeFilter       (parent, index);
            case PdfFilterType.JPXDecode        : return new PdfJPXDecodeFilter       (parent, index);
            case PdfFilterType.Crypt            : return new PdfCryptFilter           (parent, index);

            default:
                return new PdfUnknownFilter(parent, index);
        }
    }

    /// <summary>
    /// Provides pass-through streams for filters that leave data unchanged. Modes other than Read
    /// and Write give null rather than an exception.
    /// </summary>
    private protected static Stream CreateIdentityStream(PdfStreamDataMode mode, Stream baseStream) {
        switch (mode) {
        case PdfStreamDataMode.Read : return new IdentityReadOnlyStream(baseStream, false);
        case PdfStreamDataMode.Write: return new IdentityWriteOnlyStream(baseStream, false);

        default:
            return null;
        }
    }

    #endregion

    #region Commons

    #region Object

    /// <summary>
    /// Identity is the owning collection instance plus the position, not the name, because filters
    /// are views created on demand.
    /// </summary>
    public sealed override Boolean Equals(Object obj) {
        PdfFilter other = obj as PdfFilter;
        if (other == null) return false;

        return this.Equals(other);
    }

    private Boolean Equals(PdfFilter other) {
        if (other == null) return false;

        return ReferenceEquals(this.parent, other.parent) && this.index == other.index;
    }

    /// <summary>
    /// Hashes on the index only. Equal filters share parent and index, so they hash alike, and
    /// filters at the same index in different collections merely collide.
    /// </summary>
    public sealed override Int32 GetHashCode() {
        return this.index;
    }

    /// <summary>
    /// Shows the enum name for known types and the raw PDF name for unknown ones. It reads the
    /// captured name directly, so it does not run Verify and still works on a stale filter shown in
    /// the debugger.
    /// </summary>
    public sealed override String ToString() {
        PdfFilterType filterType = this.FilterType;

        return filterType == PdfFilterType.Unknown ? this.name.ToString() : filterType.ToString();
    }

    #endregion

    #region Nested type: ReadOnlyStream

    /// <summary>
    /// Decodes lazily, reading nothing from the base stream until the first Read. That call runs
    /// the decoder over the whole base stream into memory. Later reads, including the one that
    /// returns 0 at the end, are served from that buffer, so memory use grows with the decoded
    /// size.
    /// </summary>
    private protected sealed class ReadOnlyStream : ReadOnlyTransformStream {

        #region Fields

        private MemoryStream bufferStream;

        private readonly IDecoder decoder;

        #endregion

        #region Constructors

        public ReadOnlyStream(Stream baseStream, IDecoder decoder) : base(baseStream, false) {
            this.decoder = decoder;
        }

        #endregion

        #region Methods

        public override Int32 Read(Byte[] buffer, Int32 offset, Int32 count) {
            if (this.bufferStream == null) {
                this.decoder.Decode(this.BaseStream, this.bufferStream = new MemoryStream());
                // The rewind is required because writing leaves the memory stream positioned at
                // its end, and the first Read would otherwise return 0.
                this.bufferStream.Position = 0;
            }

            return this.bufferStream.Read(buffer, offset, count);
        }

        #endregion
    }

    #endregion

    #region Nested type: WriteOnlyStream

    /// <summary>
    /// Collects all written bytes in memory and encodes them only when disposed with disposing set
    /// to true. Nothing reaches the base stream before then, so callers must dispose this stream to
    /// produce output.
    /// </summary>
    private protected sealed class WriteOnlyStream : WriteOnlyTransformStream {

        #region Fields

        private MemoryStream bufferStream = new MemoryStream();

        private readonly IEncoder encoder;

        #endregion

        #region Constructors

        public WriteOnlyStream(Stream baseStream, IEncoder encoder) : base(baseStream, false) {
            this.encoder = encoder;
        }

        #endregion

        #region Methods

        public override void Write(Byte[] buffer, Int32 offset, Int32 count) {
            this.bufferStream.Write(buffer, offset, count);
        }

        protected override void Dispose(Boolean disposing) {
            // The null check makes a second Dispose skip encoding, so the data is written to the
            // base stream once.
            if (disposing && this.bufferStream != null) {
                this.bufferStream.Position = 0;
                this.encoder.Encode(this.bufferStream, this.BaseStream);
                this.bufferStream.Dispose();
                this.bufferStream = null;
            }

            base.Dispose(disposing);
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Decoders and encoders transform a whole input stream into an output stream in one call, and
    /// the wrappers above supply the in-memory side.
    /// </summary>
    private protected interface IDecoder {
        void Decode(Stream inputStream, Stream outputStream);
    }

    private protected interface IEncoder {
        void Encode(Stream inputStream, Stream outputStream);
    }

    #endregion
}

}
