/*
 * Abstract base for high-level PDF objects that wrap a lower-level basic collection exposed as
 * Source. The explicit IPdfObjectHost members forward to internal or protected virtuals, so
 * derived types change behaviour by overriding those virtuals. By default the object has no
 * dictionary unless Source is one, is not a direct value, cannot take an owner, and reports no
 * state or flags. The state and flag setters throw NotSupportedException, so a derived type that
 * supports them must override both the getter and the setter. Read-only checks and locking are
 * passed on to Source.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf
{
    public abstract class PdfObject : IPdfObjectHost
    {
        internal abstract PdfBasicCollection Source { get; }

        /// <summary>
        /// The private protected constructor limits subclasses to this assembly.
        /// </summary>
        private protected PdfObject()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PdfEntryDescriptor MetadataEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898108165), PdfObjectType2.Stream, 557, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);

        internal virtual PdfDictionary GetDictionary()
        {
            // The result is null when Source is not a dictionary, and Metadata then returns null.
            return Source as PdfDictionary;
        }

        private protected virtual bool IsDirectValue()
        {
            return false;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual IndirectObjectTable DocumentContext => Source?.ContainingDictionary?.State?.DocumentContext;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual CollectionStorage Container => null;

        private protected virtual bool CanAssignOwner()
        {
            return false;
        }

        internal virtual global::PdfObjectType GetState2()
        {
            return global::PdfObjectType.None;
        }

        internal virtual void SetState2(global::PdfObjectType flags)
        {
            throw new NotSupportedException();
        }

        internal virtual global::PdfObjectType GetFlags()
        {
            return global::PdfObjectType.None;
        }

        internal virtual void SetFlags(global::PdfObjectType flags)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the metadata stream associated with this object, or <c>null</c> if the object has no dictionary.
        /// </summary>
        public virtual PdfXmlMetadataStream Metadata
        {
            get
            {
                var dictionary = GetDictionary();
                if (dictionary == null)
                    return null;

                // If a metadata stream is present, the State of its dictionary holds the wrapper
                // object already attached to it.
                var mdStreamCollection = ((PdfStream)dictionary.GetEntry(MetadataEntry))?.Dictionary.State;

                if (mdStreamCollection == null)
                    return new PdfXmlMetadataStream(PdfMetadataFactory.GetOrAddStream(this, MetadataEntry));

                return (PdfXmlMetadataStream) mdStreamCollection;
            }
        }

        internal virtual void Initialize()
        { }

        private protected virtual void Load2(Stream stream)
        { }
        private protected virtual void Reset()
        { }

        internal virtual bool CheckReadOnly()
        {
            // An object without a Source is treated as writable.
            return Source?.IsReadOnly ?? false;
        }

        internal virtual void Lock()
        {
            // Does nothing when there is no Source.
            Source?.MakeDeep();
        }

        /* Explicit interface implementations */

        PdfBasicCollection IPdfObjectHost.Source => Source;

        bool IPdfObjectHost.IsDirectValue() => IsDirectValue();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IndirectObjectTable IPdfObjectHost.DocumentContext => DocumentContext;

        bool IPdfObjectHost.CanAssignOwner() => CanAssignOwner();

        void IPdfObjectHost.Load2(Stream a0) => Load2(a0);

        void IPdfObjectHost.Reset() => Reset();
    }
}
