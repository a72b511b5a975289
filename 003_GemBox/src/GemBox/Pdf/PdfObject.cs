/*
 * Abstract base for high-level PDF objects that wrap a low-level collection exposed as Source,
 * usually a dictionary. Most members are virtual defaults that derived types override, such as the
 * object type, root status and stream-data handling. The IPdfAttachedObject members forward to
 * these, so the low-level layer can call into the wrapper. Read-only state and the file object
 * collection are derived from Source, and Metadata reads or prepares the XMP stream stored under
 * the Metadata entry.
 */
namespace GemBox.Pdf
{
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using GemBox.Pdf.Objects;
    using GemBox.Pdf.Objects.IO;
    using GemBox.Pdf.Objects.IO.Serialization;

    internal abstract class PdfObject : IPdfAttachedObject
    {
        /// <summary>
        /// Describes the optional Metadata entry, a stream value introduced in PDF 1.4.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PdfDictionaryEntryInfo MetadataEntryInfo = new(
        "Metadata", PdfValueTypes.Stream, 557, PdfVersion.PDF_1_4, PdfValueOptions.Optional);
        #region Constructors

        private protected PdfObject()
        {
        }
        #endregion

        #region Properties
        #region Object

        [Obfuscation]
        internal abstract PdfBasicCollection? Source { get; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfDictionary? Dictionary => Source as PdfDictionary;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        // @virtual-protected
        private protected virtual bool IsRoot => false;

        /// <summary>
        /// Reaches the file objects through the wrapper attached to the root collection; the result
        /// is null when there is no source, root or wrapper.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfFileObjectCollection? FileObjects => Source?.Root?.AttachedObject?.FileObjects;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual IPdfDictionaryProvider? DictionaryProvider => null;
        #endregion
        #region Stream object

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        // @virtual-protected
        private protected virtual bool IsStreamDataChanged => false;
        #endregion
        #region Derived

        /// <summary>
        /// Objects without a type report None, and setting the type throws unless a derived type
        /// overrides it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfObjectType Type
        {
            get { return PdfObjectType.None; }
            set { throw new System.NotSupportedException(); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfObjectType Subtype
        {
            get { return PdfObjectType.None; }
            set { throw new System.NotSupportedException(); }
        }

        //@inheritable
        public virtual PdfXmlMetadataStream? Metadata
        {
            get
            {
                var dictionary = Dictionary;

                if (dictionary is null)
                    return null;

                // Reads the entry as a stream and takes the wrapper attached to that stream's
                // dictionary, if there is one.
                var metadataStreamDictionary = ((PdfStream?)dictionary[MetadataEntryInfo])?.Dictionary.AttachedObject;

                // With no existing wrapper, a new metadata object is returned, bound to this
                // object and the Metadata entry through a dictionary provider. Each such call
                // therefore gives a new instance.
                if (metadataStreamDictionary is null)
                    return new PdfXmlMetadataStream(PdfDictionaryProvider.Create(this, MetadataEntryInfo));

                // The cast throws InvalidCastException if a wrapper of another type is attached.
                return (PdfXmlMetadataStream)metadataStreamDictionary;
            }
        }
        #endregion
        #endregion

        #region Methods
        #region Object

        internal virtual void Initialize()
        {
        }
        #endregion
        #region Stream object

        // @virtual-overridable
        private protected virtual void SaveStreamData(Stream stream)
        {
        }

        // @virtual-overridable
        private protected virtual void InvalidateStreamData()
        {
        }

        /// <summary>
        /// Without a source, the object reports itself as writable.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual bool IsReadOnly => Source?.IsReadOnly ?? false;

        /// <summary>
        /// Delegates to SetDeepReadOnly on the source, and does nothing when there is no source.
        /// </summary>
        internal virtual void SetReadOnly()
        {
            Source?.SetDeepReadOnly();
        }
        #endregion
        #endregion

        #region Explicit interface implementations
        #region IPdfAttachedObject

        /// <summary>
        /// Explicit implementations forward to the private protected members, exposing them through
        /// the interface without widening their access.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfBasicCollection? IPdfAttachedObject.Source => Source;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IPdfAttachedObject.IsRoot => IsRoot;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfFileObjectCollection? IPdfAttachedObject.FileObjects => FileObjects;
        #endregion
        #region IPdfStreamObject

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IPdfAttachedObject.IsStreamDataChanged => IsStreamDataChanged;

        void IPdfAttachedObject.SaveStreamData(Stream stream) => SaveStreamData(stream);

        void IPdfAttachedObject.InvalidateStreamData() => InvalidateStreamData();
        #endregion
        #endregion
    }
}
