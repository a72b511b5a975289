/*
 * Exposes the document information entries (Title, Author, Subject, Keywords, Creator, Producer
 * and the creation and modification dates) as typed properties over a dictionary that a provider
 * supplies. Each property pairs with a static entry descriptor giving its key, its value type and
 * PDF 1.0 as its version. Getters use null-conditional access on GetProviderDictionary, so they
 * yield null when the provider has no dictionary or the entry is missing. Setters go through
 * SetProviderDictionaryEntry: text is converted with PdfString.CreateOrNull and dates with
 * PdfStringHelper. Clear drops the whole provider dictionary rather than single entries.
 */
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;

namespace GemBox.Pdf
{
    internal sealed class PdfDocumentInformation : PdfObject
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IPdfDictionaryProvider dictionaryProvider;

        /// <summary>
        /// These three members ask the provider for its dictionary on every call instead of caching
        /// it, so they follow whatever dictionary the provider holds at that moment.
        /// </summary>
        internal override IPdfDictionaryProvider DictionaryProvider => dictionaryProvider;

        internal override PdfBasicCollection Source => dictionaryProvider.Dictionary;

        internal override PdfDictionary Dictionary => dictionaryProvider.Dictionary;

        internal PdfDocumentInformation(IPdfDictionaryProvider dictionaryProvider)
        {
            this.dictionaryProvider = dictionaryProvider;

            // Attaches this wrapper to the dictionary the provider holds at construction time.
            this.AttachProviderDictionary(this.dictionaryProvider.Dictionary);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo TitleEntryInfo =
            new PdfDictionaryEntryInfo("Title", PdfValueTypes.String, 558, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

        public string Title
        {
            // The entry is cast to PdfString, so an entry of any other object type throws here
            // instead of returning null.
            get => ((PdfString)this.GetProviderDictionary()?[TitleEntryInfo])?.ToString();
            set => this.SetProviderDictionaryEntry(TitleEntryInfo, PdfString.CreateOrNull(value));
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo AuthorEntryInfo =
            new PdfDictionaryEntryInfo("Author", PdfValueTypes.String, 558, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

        public string Author
        {
            get => ((PdfString)this.GetProviderDictionary()?[AuthorEntryInfo])?.ToString();
            set => this.SetProviderDictionaryEntry(AuthorEntryInfo, PdfString.CreateOrNull(value));
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo SubjectEntryInfo =
            new PdfDictionaryEntryInfo("Subject", PdfValueTypes.String, 558, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

        public string Subject
        {
            get => ((PdfString)this.GetProviderDictionary()?[SubjectEntryInfo])?.ToString();
            set => this.SetProviderDictionaryEntry(SubjectEntryInfo, PdfString.CreateOrNull(value));
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo KeywordsEntryInfo =
            new PdfDictionaryEntryInfo("Keywords", PdfValueTypes.String, 558, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

        public string Keywords
        {
            get => ((PdfString)this.GetProviderDictionary()?[KeywordsEntryInfo])?.ToString();
            set => this.SetProviderDictionaryEntry(KeywordsEntryInfo, PdfString.CreateOrNull(value));
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo CreatorEntryInfo =
            new PdfDictionaryEntryInfo("Creator", PdfValueTypes.String, 558, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

        public string Creator
        {
            get => ((PdfString)this.GetProviderDictionary()?[CreatorEntryInfo])?.ToString();
            set => this.SetProviderDictionaryEntry(CreatorEntryInfo, PdfString.CreateOrNull(value));
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo ProducerEntryInfo =
            new PdfDictionaryEntryInfo("Producer", PdfValueTypes.String, 558, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

        public string Producer
        {
            get => ((PdfString)this.GetProviderDictionary()?[ProducerEntryInfo])?.ToString();
            set => this.SetProviderDictionaryEntry(ProducerEntryInfo, PdfString.CreateOrNull(value));
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo CreationDateEntryInfo =
            new PdfDictionaryEntryInfo("CreationDate", PdfValueTypes.String, 558, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

        public DateTimeOffset? CreationDate
        {
            // The date getters use a type pattern rather than a cast, so an entry that is not a
            // string yields null instead of throwing.
            get => this.GetProviderDictionary()?[CreationDateEntryInfo] is PdfString value ? PdfStringHelper.ToDate(value) : null;
            // The nullable date goes through PdfStringHelper.ToPdfString, and the provider helper
            // stores whatever string object that produces.
            set => this.SetProviderDictionaryEntry(CreationDateEntryInfo, PdfStringHelper.ToPdfString(value));
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo ModDateEntryInfo =
            new PdfDictionaryEntryInfo("ModDate", PdfValueTypes.String, 558, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

        public DateTimeOffset? ModificationDate
        {
            get => this.GetProviderDictionary()?[ModDateEntryInfo] is PdfString value ? PdfStringHelper.ToDate(value) : null;
            set => this.SetProviderDictionaryEntry(ModDateEntryInfo, PdfStringHelper.ToPdfString(value));
        }

        /// <summary>
        /// Removes the provider's whole dictionary instead of clearing each entry, so every
        /// property afterwards reads as null.
        /// </summary>
        public void Clear() => this.RemoveProviderDictionary();
    }
}
