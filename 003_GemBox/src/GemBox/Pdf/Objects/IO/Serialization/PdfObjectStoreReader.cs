/*
 * Base for readers that parse indirect objects and resolve references through the file object
 * collection currently in context. SetObjectContext swaps in an object collection and an entry
 * file section, and SetPosition moves the read position. Each returns a resetter that restores the
 * previous state when disposed, so nested reads in using blocks leave the reader as they found it.
 * GetIndirectObject relies on a context having been set first.
 */
using System;
using System.Diagnostics;
using GemBox.IO;

namespace GemBox.Pdf.Objects.IO.Serialization
{
    internal abstract class PdfObjectStoreReader : PdfReader
    {
        /// <summary>
        /// Must be set through SetObjectContext before any reference is resolved, because
        /// GetIndirectObject indexes it without a null check.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfFileObjectCollection? objects;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfFileSection? parentEntryFileSection;

        internal PdfObjectStoreReader(IByteStreamReader streamReader, PdfReaderSettings settings)
            : base(streamReader, settings) { }

        protected PdfFileSection? ParentEntryFileSection => parentEntryFileSection;

        /// <summary>
        /// Parses the object at the current read position and passes indirectValue on to
        /// ReadObject.
        /// </summary>
        protected PdfBasicObject ReadIndirectObjectValue(PdfIndirectObject obj, bool indirectValue)
        {
            return ReadObject(indirectValue);
        }

        protected sealed override PdfIndirectObject GetIndirectObject(PdfIndirectObjectIdentifier id)
        {
            return objects![id];
        }

        /// <summary>
        /// The resetter is created before either field changes, so it holds the previous pair for
        /// Dispose to restore.
        /// </summary>
        protected ObjectContextResetter SetObjectContext(PdfFileObjectCollection objects, PdfFileSection? parentEntryFileSection)
        {
            ObjectContextResetter resetter = new ObjectContextResetter(this);
            this.objects = objects;
            this.parentEntryFileSection = parentEntryFileSection;
            return resetter;
        }

        /// <summary>
        /// Uses the collection and entry section of the object's own file entry, so references
        /// inside it resolve against the same file objects.
        /// </summary>
        protected ObjectContextResetter SetObjectContext(PdfIndirectObject obj)
        {
            return SetObjectContext(obj.RootFileObjects, obj.FileObjectId.EntrySection);
        }

        /// <summary>
        /// The old position is captured before the move, so disposing the returned resetter returns
        /// the reader to it.
        /// </summary>
        internal PositionResetter SetPosition(long value)
        {
            PositionResetter resetter = new PositionResetter(this);
            SetReaderPosition(value);
            return resetter;
        }

        internal struct PositionResetter : IDisposable
        {
            private readonly PdfObjectStoreReader reader;
            private readonly long oldPosition;

            public PositionResetter(PdfObjectStoreReader reader)
            {
                this.reader = reader;
                oldPosition = reader.Position;
            }

            public void Dispose()
            {
                reader.SetReaderPosition(oldPosition);
            }
        }

        /// <summary>
        /// Holds the previous collection and entry section captured at creation and writes both
        /// back on Dispose, so it must be created before the fields change.
        /// </summary>
        internal readonly struct ObjectContextResetter : IDisposable
        {
            private readonly PdfObjectStoreReader reader;
            private readonly PdfFileObjectCollection? oldObjects;
            private readonly PdfFileSection? oldParentEntryFileSection;

            internal ObjectContextResetter(PdfObjectStoreReader reader)
            {
                this.reader = reader;
                this.oldObjects = reader.objects;
                this.oldParentEntryFileSection = reader.parentEntryFileSection;
            }

            public void Dispose()
            {
                reader.objects = oldObjects;
                reader.parentEntryFileSection = oldParentEntryFileSection;
            }
        }
    }
}
