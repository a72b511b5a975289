/*
 * Exposes the catalog's Perms dictionary and its DocMDP, UR3 and UR entries as PdfSignature
 * objects. Nothing is cached: every access reads Perms from the document catalog again. Reads
 * return null when Perms is absent. Setting a non-null value creates Perms if needed, and setting
 * null removes the entry and drops Perms from the catalog once it is empty.
 */
using System.Diagnostics;

using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Security
{
    internal sealed class PdfPermissions : PdfObject
    {
        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo PermsEntryInfo = new("Perms", PdfValueTypes.Dictionary, 83, PdfVersion.PDF_1_5, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo DocMDPEntryInfo = new("DocMDP", PdfValueTypes.Dictionary, 485, PdfVersion.PDF_1_0, PdfValueOptions.Indirect);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo UR3EntryInfo = new("UR3", PdfValueTypes.Dictionary, 485, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo UREntryInfo = new("UR", PdfValueTypes.Dictionary, -741, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfDocument document;

        #endregion Fields

        internal PdfPermissions(PdfDocument document)
        {
            this.document = document;
        }

        /// <summary>
        /// Dictionary and Source both resolve to the live Perms entry, so both are null whenever
        /// the catalog has no Perms.
        /// </summary>
        internal override PdfDictionary Dictionary => Perms;

        internal override PdfBasicCollection Source => Perms;

        private PdfDictionary Perms
        {
            get => (PdfDictionary)document.CatalogDictionary[PermsEntryInfo];
            set => document.CatalogDictionary[PermsEntryInfo] = value;
        }

        public PdfSignature DocMPD
        {
            // The stored dictionary is wrapped in a PdfSignature by GetOrCreateAttachedObject; a
            // missing entry gives null.
            get => ((PdfDictionary)Get(DocMDPEntryInfo))?.GetOrCreateAttachedObject<PdfSignature>();
            // DocMDP stores the signature dictionary's IndirectParent, matching the Indirect
            // option of its entry info, while UR3 and UR store IndirectOrSelf.
            set => Set(DocMDPEntryInfo, value?.Dictionary.IndirectParent);
        }

        public PdfSignature UR3
        {
            get => ((PdfDictionary)Get(UR3EntryInfo))?.GetOrCreateAttachedObject<PdfSignature>();
            set => Set(UR3EntryInfo, value?.Dictionary.IndirectOrSelf);
        }

        public PdfSignature UR
        {
            get => ((PdfDictionary)Get(UREntryInfo))?.GetOrCreateAttachedObject<PdfSignature>();
            set => Set(UREntryInfo, value?.Dictionary.IndirectOrSelf);
        }

        PdfBasicObject Get(PdfDictionaryEntryInfo entryInfo)
        {
            var perms = Perms;
            if (perms == null)
            {
                return null;
            }

            return perms[entryInfo];
        }

        /// <summary>
        /// A null value removes the key. Perms itself leaves the catalog only when that removal
        /// succeeded and emptied it, so an already empty Perms stays in place.
        /// </summary>
        void Set(PdfDictionaryEntryInfo entryInfo, PdfBasicObject value)
        {
            if (value == null)
            {
                var perms = Perms;
                if (perms == null)
                {
                    return;
                }

                if (perms.Remove(entryInfo.Key) && perms.Count == 0)
                {
                    document.CatalogDictionary.Remove(PermsEntryInfo.Key);
                }
            }
            else
            {
                var perms = Perms;
                if (perms == null)
                {
                    // Created on the first non-null set and placed in the catalog before the entry
                    // is written into it.
                    Perms = perms = PdfDictionary.Create(1);
                }

                perms[entryInfo] = value;
            }
        }
    }
}
