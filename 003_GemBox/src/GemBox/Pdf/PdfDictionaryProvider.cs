/*
 * Gives one IPdfDictionaryProvider view of a dictionary that is either an entry of another
 * object's dictionary or a fixed instance. The first Create overload reads and writes the entry
 * described by the entry info. The second returns a provider whose dictionary cannot be replaced.
 */
using System;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf;

internal abstract class PdfDictionaryProvider : IPdfDictionaryProvider
{
    private readonly PdfDictionaryEntryInfo entryInfo;

    public static IPdfDictionaryProvider Create(PdfObject source, PdfDictionaryEntryInfo entryInfo)
    {
        return new PdfDictionaryEntryProvider(source, entryInfo);
    }

    public static IPdfDictionaryProvider Create(PdfDictionary dictionary)
    {
        return new PdfDictionaryInstanceProvider(dictionary);
    }

    private sealed class PdfDictionaryEntryProvider : PdfDictionaryProvider
    {
        private readonly PdfObject source;

        public PdfDictionaryEntryProvider(PdfObject source, PdfDictionaryEntryInfo entryInfo) : base(entryInfo)
        {
            this.source = source;
        }

        protected override PdfObject Source => this.source;
    }

    /// <summary>
    /// This provider implements the interface directly rather than deriving from the base, so it
    /// has no entry info; its setter always throws NotSupportedException.
    /// </summary>
    private sealed class PdfDictionaryInstanceProvider : IPdfDictionaryProvider
    {
        private readonly PdfDictionary dictionary;

        public PdfDictionaryInstanceProvider(PdfDictionary dictionary)
        {
            this.dictionary = dictionary;
        }

        public PdfDictionary Dictionary
        {
            get => this.dictionary;
            set => throw new NotSupportedException();
        }
        
        public bool CreateStreamDictionary => dictionary.IsStreamDictionary;
    }

    protected PdfDictionaryProvider(PdfDictionaryEntryInfo entryInfo)
    {
        this.entryInfo = entryInfo;
    }

    protected abstract PdfObject Source
    {
        get;
    }

    protected virtual PdfDictionary SourceDictionary => this.Source.Dictionary;

    /// <summary>
    /// When the source has no dictionary yet, it falls back to GetProviderEditableDictionary.
    /// </summary>
    protected virtual PdfDictionary GetEditableSourceDictionary() => this.SourceDictionary ?? this.Source.GetProviderEditableDictionary();

    public PdfDictionary Dictionary
    {
        get
        {
            var basicValue = this.SourceDictionary?[this.entryInfo];

            // Resolve stream.
            if (basicValue?.ObjectType == PdfBasicObjectType.Stream)
                basicValue = ((PdfStream) basicValue).Dictionary;

            // The cast throws InvalidCastException if the entry holds a value that is neither a
            // dictionary nor a stream.
            return (PdfDictionary) basicValue;
        }

        set
        {
            // Setting null when no source dictionary exists returns early, so clearing an absent
            // entry creates nothing.
            if (value is null && this.SourceDictionary is null)
                // Optimization: Don't create editable dictionary if we are only clearing.
                return;

            // The setter stores value.StreamOrSelf rather than the dictionary itself, so it pairs
            // with the getter, which resolves a stream back to its dictionary.
            this.GetEditableSourceDictionary()[this.entryInfo] = value?.StreamOrSelf;
        }
    }

    /// <summary>
    /// This is true only when the entry's allowed types include a stream.
    /// </summary>
    public bool CreateStreamDictionary => this.entryInfo.Type.HasType(PdfBasicObjectType.Stream);
}
