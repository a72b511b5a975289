/*
 * Wraps the dictionary of a PDF stream that holds an embedded file's bytes. The dictionary's
 * Subtype serves as the media type, and an optional Params dictionary holds the size, dates and
 * checksum. The parameterless Create builds a new indirect stream and sets its Type. The path and
 * FileInfo overloads then copy the content through OpenWrite, pick compression from a media-type
 * lookup by extension, and fill in the metadata. Params is created on the first non-null metadata
 * write and removed again once its last entry is removed. OpenWrite resets the stream's filters
 * before opening, so the filter list matches the data being written.
 */
using GemBox.IO;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;
using System.IO;

namespace GemBox.Pdf
{
    internal sealed class PdfEmbeddedFile : PdfObject
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo ParamsEntryInfo =
            new PdfDictionaryEntryInfo("Params", PdfValueTypes.Dictionary, 112, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfDictionary dictionary;

        internal override PdfBasicCollection Source => this.dictionary;

        internal override PdfDictionary Dictionary => this.dictionary;

        internal static PdfEmbeddedFile Create()
        {
            // The file's dictionary is the stream's own dictionary, so the metadata and the
            // content live in the same stream object.
            var stream = PdfStream.CreateIndirect();

            var embeddedFile = new PdfEmbeddedFile(stream.Dictionary);

            embeddedFile.Initialize();

            return embeddedFile;
        }

        internal static PdfEmbeddedFile Create(string filePath, out Uri uri)
        {
            // Opens the path, which may also be a URL, and reports the resolved URI; the using
            // declaration disposes the stream on every return path.
            using var stream = StreamHelper.Open(filePath, false, false, out uri);

            // Local files are handed to the FileInfo overload, which also records the creation
            // time and skips compression for small files; the stream opened above is then disposed
            // without being read.
            if (uri.IsFile) { return PdfEmbeddedFile.Create(new FileInfo(filePath)); }

            var embeddedFile = PdfEmbeddedFile.Create();

            // The return value of TryGet is ignored, so an unknown extension leaves mediaType and
            // compress with whatever values TryGet assigns on failure.
            MediaTypeProvider.TryGet(Path.GetExtension(filePath).ToUpperInvariant(), out var mediaType, out var compress);

            using (var writeStream = embeddedFile.OpenWrite(compress))
            {
                stream.CopyTo(writeStream);
            }

            // With compression, the stream's Length is the encoded byte count, so the original
            // size comes from DecodedLength; without compression the two are equal.
            embeddedFile.Size = compress ? embeddedFile.Dictionary.Stream.DecodedLength : embeddedFile.Dictionary.Stream.Length;
            // A URL source gives no file timestamps, so only a modification date is set, using the
            // current time, and no creation date is written.
            embeddedFile.ModificationDate = DateTimeOffset.Now;
            embeddedFile.MediaType = mediaType;

            return embeddedFile;
        }

        internal static PdfEmbeddedFile Create(FileInfo fileInfo)
        {
            var embeddedFile = PdfEmbeddedFile.Create();

            MediaTypeProvider.TryGet(Path.GetExtension(fileInfo.Name).ToUpperInvariant(), out var mediaType, out var compress);

            var fileSize = fileInfo.Length;

            // Files of 256 bytes or fewer are always stored unfiltered, whatever the media-type
            // lookup suggested.
            if (fileSize <= 256) { compress = false; }

            using (var readStream = fileInfo.OpenRead())
            using (var writeStream = embeddedFile.OpenWrite(compress))
            {
                readStream.CopyTo(writeStream);
            }

            // Size is an int?, so a file longer than int.MaxValue bytes gets no Size entry at all.
            if (fileSize <= int.MaxValue) { embeddedFile.Size = (int)fileSize; }
            embeddedFile.CreationDate = fileInfo.CreationTime;
            embeddedFile.ModificationDate = fileInfo.LastWriteTime;
            embeddedFile.MediaType = mediaType;

            return embeddedFile;
        }

        static PdfEmbeddedFile()
        {
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(
                (PdfDictionary dictionary) => new PdfEmbeddedFile(dictionary)));
        }

        private PdfEmbeddedFile(PdfDictionary dictionary)
        {
            this.dictionary = dictionary;
            this.dictionary.AttachedObject = this;
        }

        /// <summary>
        /// Sets the Type entry on a new file; the parameterless Create calls this before any
        /// content is written.
        /// </summary>
        internal override void Initialize() => this.Type = PdfObjectType.EmbeddedFile;

        internal override PdfObjectType Type
        {
            get => this.GetTypeValue(false, PdfObjectType.EmbeddedFile);
            set => this.SetTypeValue(value, false, PdfObjectType.EmbeddedFile);
        }

        public string MediaType
        {
            get => this.dictionary[PdfDictionary.SubtypeEntryInfo]?.ToString();
            // A non-null media type is stored as a PDF name object in the Subtype entry.
            set => this.dictionary[PdfDictionary.SubtypeEntryInfo] = value != null ? PdfName.Create(value) : null;
        }

        public int? Size
        {
            get => this.Params?.Size;
            // A non-null value creates Params if needed and writes into it; a null removes only
            // the Size key. CreationDate, ModificationDate and CheckSum follow the same pattern.
            set
            {
                if (value != null)
                {
                    this.GetOrCreateParams().Size = value;
                }
                else
                {
                    this.RemoveParamsEntry(PdfEmbeddedFile.ParameterDictionary.SizeEntryInfo.Key);
                }
            }
        }

        /// <summary>
        /// This is the stored stream length, so it equals Size only when no compression filter is
        /// set.
        /// </summary>
        public int CompressedSize => this.dictionary.Stream.Length;

        public DateTimeOffset? CreationDate
        {
            get => this.Params?.CreationDate;
            set
            {
                if (value != null)
                {
                    this.GetOrCreateParams().CreationDate = value;
                }
                else
                {
                    this.RemoveParamsEntry(PdfEmbeddedFile.ParameterDictionary.CreationDateEntryInfo.Key);
                }
            }
        }

        public DateTimeOffset? ModificationDate
        {
            get => this.Params?.ModDate;
            set
            {
                if (value != null)
                {
                    this.GetOrCreateParams().ModDate = value;
                }
                else
                {
                    this.RemoveParamsEntry(PdfEmbeddedFile.ParameterDictionary.ModDateEntryInfo.Key);
                }
            }
        }

        public byte[] CheckSum
        {
            get => this.Params?.CheckSum;
            set
            {
                if (value != null)
                {
                    this.GetOrCreateParams().CheckSum = value;
                }
                else
                {
                    this.RemoveParamsEntry(PdfEmbeddedFile.ParameterDictionary.CheckSumEntryInfo.Key);
                }
            }
        }

        public Stream OpenRead() => this.dictionary.Stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default);

        public Stream OpenWrite(bool compress = true)
        {
            var stream = this.dictionary.Stream;

            // Clearing the filters first drops any earlier FlateDecode, so uncompressed data is
            // not labelled as compressed.
            stream.Filters.Clear();

            if (compress) { stream.Filters.AddFilter(PdfFilterType.FlateDecode); }

            // The stream opens in the Decoded state, so callers write plain bytes and any filter
            // added above encodes them.
            return stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfEmbeddedFile.ParameterDictionary Params
        {
            // Reads the Params entry as a dictionary and returns its ParameterDictionary wrapper;
            // yields null when the entry is absent.
            get => ((PdfDictionary)this.dictionary[PdfEmbeddedFile.ParamsEntryInfo])?.GetOrCreateAttachedObject<PdfEmbeddedFile.ParameterDictionary>();
            set => this.dictionary[PdfEmbeddedFile.ParamsEntryInfo] = value?.Dictionary;
        }

        /// <summary>
        /// Creates a new parameter dictionary and stores it in the Params entry only when none
        /// exists; later calls reuse it.
        /// </summary>
        private PdfEmbeddedFile.ParameterDictionary GetOrCreateParams() => this.Params ?? (this.Params = PdfEmbeddedFile.ParameterDictionary.Create());

        /// <summary>
        /// For example, if Params holds only Size, setting Size to null removes that key, the count
        /// falls to 0, and the Params entry itself is dropped; if CheckSum remains, Params stays.
        /// </summary>
        private void RemoveParamsEntry(PdfName key)
        {
            var params_ = this.Params;

            if (params_ == null) { return; }

            // The short-circuit means Params is dropped only when this call actually removed a key
            // and nothing is left.
            if (params_.dictionary.Remove(key) && params_.dictionary.Count == 0)
            {
                this.dictionary.Remove(PdfEmbeddedFile.ParamsEntryInfo.Key);
            }
        }

        /// <summary>
        /// Typed view of the Params dictionary; the outer class reaches it only through the Params
        /// property and GetOrCreateParams.
        /// </summary>
        private sealed class ParameterDictionary : PdfObject
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly PdfDictionaryEntryInfo SizeEntryInfo =
                new PdfDictionaryEntryInfo("Size", PdfValueTypes.Number, 112, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly PdfDictionaryEntryInfo CreationDateEntryInfo =
                new PdfDictionaryEntryInfo("CreationDate", PdfValueTypes.String, 112, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly PdfDictionaryEntryInfo ModDateEntryInfo =
                new PdfDictionaryEntryInfo("ModDate", PdfValueTypes.String, 112, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly PdfDictionaryEntryInfo CheckSumEntryInfo =
                new PdfDictionaryEntryInfo("CheckSum", PdfValueTypes.String, 112, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly PdfDictionary dictionary;

            internal override PdfBasicCollection Source => this.dictionary;

            internal override PdfDictionary Dictionary => this.dictionary;

            internal static PdfEmbeddedFile.ParameterDictionary Create() => new PdfEmbeddedFile.ParameterDictionary(PdfDictionary.Create());

            static ParameterDictionary()
            {
                PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(
                    (PdfDictionary dictionary) => new PdfEmbeddedFile.ParameterDictionary(dictionary)));
            }

            private ParameterDictionary(PdfDictionary dictionary)
            {
                this.dictionary = dictionary;
                this.dictionary.AttachedObject = this;
            }

            public int? Size
            {
                // Casts the entry to PdfInteger, so a missing entry gives null, while an entry of
                // another type throws.
                get => ((PdfInteger)this.dictionary[PdfEmbeddedFile.ParameterDictionary.SizeEntryInfo])?.Value;
                set => this.dictionary[PdfEmbeddedFile.ParameterDictionary.SizeEntryInfo] = PdfInteger.Create(value);
            }

            public DateTimeOffset? CreationDate
            {
                get => PdfStringHelper.ToDate((PdfString)this.dictionary[PdfEmbeddedFile.ParameterDictionary.CreationDateEntryInfo]);
                set => this.dictionary[PdfEmbeddedFile.ParameterDictionary.CreationDateEntryInfo] = PdfStringHelper.ToPdfString(value);
            }

            public DateTimeOffset? ModDate
            {
                get => PdfStringHelper.ToDate((PdfString)this.dictionary[PdfEmbeddedFile.ParameterDictionary.ModDateEntryInfo]);
                set => this.dictionary[PdfEmbeddedFile.ParameterDictionary.ModDateEntryInfo] = PdfStringHelper.ToPdfString(value);
            }

            public byte[] CheckSum
            {
                get => ((PdfString)this.dictionary[PdfEmbeddedFile.ParameterDictionary.CheckSumEntryInfo])?.Value.ToArray();
                // The checksum bytes are stored as a hexadecimal string; null clears the entry.
                set => this.dictionary[PdfEmbeddedFile.ParameterDictionary.CheckSumEntryInfo] = value != null ? PdfString.Create(PdfStringForm.Hexadecimal, value) : null;
            }
        }
    }
}
