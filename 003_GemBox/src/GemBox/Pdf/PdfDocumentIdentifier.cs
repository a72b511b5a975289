/*
 * Wraps a two-element PDF array of strings as a document identifier, with element 0 as the
 * creation ID and element 1 as the modification ID. Create fills both slots with the same string
 * built from one GUID. The static constructor registers a factory that wraps an existing array,
 * and the constructor links the array back to its wrapper. Properties read either slot as a GUID
 * or as raw bytes, and only the modification slot can be set. ToString prints one ID when both
 * slots match and two otherwise.
 */
using GemBox.Pdf.IO;
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;

namespace GemBox.Pdf
{
    internal sealed class PdfDocumentIdentifier : PdfObject
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfArray array;

        internal static PdfDocumentIdentifier Create(Guid creationGuid)
        {
            var idArray = PdfArray.Create(2);
            var idValue = PdfStringHelper.ToPdfString(creationGuid);

            // Both slots get the same string, so a new document's modification ID starts equal to
            // its creation ID and ToString prints it only once.
            idArray.InsertValue(0, PdfFileTrailer.IDItemInfo, idValue);
            idArray.InsertValue(1, PdfFileTrailer.IDItemInfo, idValue);

            return new PdfDocumentIdentifier(idArray);
        }

        static PdfDocumentIdentifier()
        {
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromArray(
                (PdfArray array) => new PdfDocumentIdentifier(array)));
        }

        private PdfDocumentIdentifier(PdfArray array)
        {
            this.array = array;
            // Links the array back to this wrapper so code that holds only the array can reach it.
            this.array.AttachedObject = this;
        }

        internal override PdfBasicCollection Source => array;

        /// <summary>
        /// Index 0 is the creation ID and index 1 the modification ID; the getter reads the slot as
        /// a PdfString.
        /// </summary>
        private PdfString this[int index]
        {
            get => array.GetValue<PdfString>(index, PdfFileTrailer.IDItemInfo);
            set => array[index, PdfFileTrailer.IDItemInfo] = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfString CreationString => this[0];

        public byte[] CreationBytes => this[0].Value.ToArray();

        public Guid Creation => PdfStringHelper.ToGuid(this[0]);

        public byte[] ModificationBytes => this[1].Value.ToArray();

        public Guid Modification
        {
            get => PdfStringHelper.ToGuid(this[1]);

            set
            {
                // Two rules guard the modification ID: it may not be the empty GUID, and it may
                // not equal the creation GUID read from slot 0.
                if (value == Guid.Empty) { throw new ArgumentException("Argument cannot be empty globally unique identifier (GUID)."); }
                if (value == this.Creation) { throw new ArgumentException("Document's modification ID cannot be equal to its creation ID."); }
                this[1] = PdfStringHelper.ToPdfString(value);
            }
        }

        public override string ToString()
        {
            var creationString = this[0];
            var modificationString = this[1];

            // For example, identical slots give one ID string, while differing slots give the
            // creation ID, a space, then the modification ID.
            var documentId = modificationString.Equals(creationString) ?
                PdfStringHelper.ToIdString(creationString) :
                PdfStringHelper.ToIdString(creationString) + ' ' + PdfStringHelper.ToIdString(modificationString);

            return documentId;
        }
    }
}
