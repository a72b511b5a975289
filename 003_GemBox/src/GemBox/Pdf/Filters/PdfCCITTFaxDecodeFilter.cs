/*
 * Exposes the decode parameters of a CCITT fax filter as typed properties over the filter's
 * DecodeParms dictionary, and decodes such streams for reading. Each getter supplies a default
 * when its entry is absent. Each setter removes the entry when given that default, so the
 * dictionary holds only non-default values. Open picks the row count, then wraps the base stream
 * in a ReadOnlyStream driven by the nested Decoder, which round-trips the data through an
 * in-memory TIFF to decompress it. Write mode is never supported.
 */
using System;
using System.Diagnostics;
using System.IO;
using GemBox.IO;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using External.Tiff.Classic;

namespace GemBox.Pdf.Filters
{
	sealed class PdfCCITTFaxDecodeFilter : PdfFilter
	{
		public override PdfFilterType FilterType
		{
			get { return PdfFilterType.CCITTFaxDecode; }
		}

		internal PdfCCITTFaxDecodeFilter(PdfFilterCollection parent, int index) : base(parent, index)
		{
		}

		/// <summary>
		/// An absent entry reads as 0, and setting 0 removes it. The sign selects the decoding: a
		/// negative value uses CCITTFAX4 and zero uses CCITTFAX3. Any positive value makes
		/// CanOpenRead false, so such streams cannot be opened.
		/// </summary>
		public int K
		{
			get
			{
				PdfInteger val = DecodeParms.GetValue<PdfInteger>(KEntryInfo);
				return val == null ? 0 : val.Value;
			}
			set
			{
				this.GetEditableDecodeParms()[KEntryInfo] = value == 0 ? null : PdfInteger.Create(value);
			}
		}

		public bool EndOfLine
		{
			get
			{
				PdfBoolean val = DecodeParms.GetValue<PdfBoolean>(EndOfLineEntryInfo);
				return val == null ? false : val.Value;
			}
			set
			{
				this.GetEditableDecodeParms()[EndOfLineEntryInfo] = PdfBoolean.CreateTrueOrNull(value);
			}
		}

		public bool EncodedByteAlign
		{
			get
			{
				PdfBoolean val = DecodeParms.GetValue<PdfBoolean>(EncodedByteAlignEntryInfo);
				return val == null ? false : val.Value;
			}
			set
			{
				this.GetEditableDecodeParms()[EncodedByteAlignEntryInfo] = PdfBoolean.CreateTrueOrNull(value);
			}
		}

		/// <summary>
		/// When the entry is absent the getter reports 1728, and assigning 1728 deletes the entry.
		/// So setting Columns to 1728 and reading it back still yields 1728, with no entry stored.
		/// Values below 1 throw.
		/// </summary>
		public int Columns
		{
			get
			{
				PdfInteger val = DecodeParms.GetValue<PdfInteger>(ColumnsEntryInfo);
				return val == null ? 1728 : val.Value;
			}
			set
			{
				if (value <= 0)
					throw new ArgumentOutOfRangeException(nameof(value), value, Messages.ArgumentLessThan(1));

				this.GetEditableDecodeParms()[ColumnsEntryInfo] = value == 1728 ? null : PdfInteger.Create(value);
			}
		}

		/// <summary>
		/// Zero means unset, and assigning 0 removes the entry. Open then falls back to the parent
		/// stream's image Height entry.
		/// </summary>
		public int Rows
		{
			get
			{
				PdfInteger val = DecodeParms.GetValue<PdfInteger>(RowsEntryInfo);
				return val == null ? 0 : val.Value;
			}
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(value), value, "Argument is less than zero.");

				this.GetEditableDecodeParms()[RowsEntryInfo] = value == 0 ? null : PdfInteger.Create(value);
			}
		}

		/// <summary>
		/// Unlike the other flags, this one defaults to true. Setting true removes the entry, and
		/// setting false stores an explicit PdfBoolean.False.
		/// </summary>
		public bool EndOfBlock
		{
			get
			{
				PdfBoolean val = DecodeParms.GetValue<PdfBoolean>(EndOfBlockEntryInfo);
				return val == null ? true : val.Value;
			}
			set
			{
				this.GetEditableDecodeParms()[EndOfBlockEntryInfo] = value ? null : PdfBoolean.False;
			}
		}

		/// <summary>
		/// Open reads this value and hands it to Decoder, where false causes every decoded byte to
		/// be inverted.
		/// </summary>
		public bool BlackIs1
		{
			get
			{
				PdfBoolean val = DecodeParms.GetValue<PdfBoolean>(BlackIs1EntryInfo);
				return val == null ? false : val.Value;
			}
			set
			{
				this.GetEditableDecodeParms()[BlackIs1EntryInfo] = PdfBoolean.CreateTrueOrNull(value);
			}
		}

		public int DamagedRowsBeforeError
		{
			get
			{
				PdfInteger val = DecodeParms.GetValue<PdfInteger>(DamagedRowsBeforeErrorEntryInfo);
				return val == null ? 0 : val.Value;
			}
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(value), value, "Argument is less than zero.");

				// A value is accepted only while EndOfLine is true and K is zero or positive, so
				// set those two first. Otherwise the setter throws before touching the dictionary.
				if (!this.EndOfLine || K < 0)
					throw new InvalidOperationException("EndOfLine entry is false or K entry is negative.");

				this.GetEditableDecodeParms()[DamagedRowsBeforeErrorEntryInfo] = value == 0 ? null : PdfInteger.Create(value);
			}
		}

		/// <summary>
		/// Decompresses a whole CCITT stream at once. It stores the data as the single raw strip of
		/// a one-bit, one-sample TIFF, then reads that strip back decoded.
		/// </summary>
		sealed class Decoder : IDecoder
		{
			readonly int k;
			readonly int columns;
			readonly int rows;
			readonly bool blackIs1;

			public Decoder(int k, int columns, int rows, bool blackIs1)
			{
				this.k = k;
				this.columns = columns;
				this.rows = rows;
				this.blackIs1 = blackIs1;
			}

			public void Decode(Stream inputStream, Stream outputStream)
			{
				// The full input is buffered because WriteRawStrip takes the complete compressed
				// data as one array.
				byte[] source = inputStream.ToArray();

				using (var memoryStream = new MemoryStream())
				{
					// The write pass must finish and tiffWrite must be disposed before the read
					// pass opens the same memoryStream. That is why this block closes before
					// Position is reset.
					using (Tiff tiffWrite = Tiff.ClientOpen("InMemory", "w", memoryStream, new NonDisposableTiffStream()))
					{
						// Set TIFF properties.
						tiffWrite.SetField(TiffTag.IMAGEWIDTH, columns);
						tiffWrite.SetField(TiffTag.IMAGELENGTH, rows);
						tiffWrite.SetField(TiffTag.COMPRESSION, k < 0 ? Compression.CCITTFAX4 : Compression.CCITTFAX3);
						tiffWrite.SetField(TiffTag.BITSPERSAMPLE, 1);
						tiffWrite.SetField(TiffTag.SAMPLESPERPIXEL, 1);

						tiffWrite.WriteRawStrip(0, source, source.Length);
					}

					// Rewinds so the read handle parses the TIFF just written from its start.
					memoryStream.Position = 0;
					using (Tiff tiffRead = Tiff.ClientOpen("InMemory", "r", memoryStream, new NonDisposableTiffStream()))
					{
						// There's only one strip containing all rows.
						byte[] destination = new byte[tiffRead.StripSize()];
						// StripSize gives the decoded byte size of the strip, derived from the
						// width and row count set during the write pass.
						tiffRead.ReadEncodedStrip(0, destination, 0, destination.Length);

						// Invert from BlackIs1=0 to BlackIs1=1.
						if (!this.blackIs1)
						{
							// A bitwise NOT flips every pixel bit; for example, 0xF0 becomes 0x0F.
							for (int i = 0; i < destination.Length; i++)
								destination[i] = (byte)~destination[i];
						}

						outputStream.Write(destination, 0, destination.Length);
					}
				}
			}

			/// <summary>
			/// The empty Close keeps the Tiff handles from closing memoryStream when they are
			/// disposed. The buffer therefore survives between the two passes, and the outer using
			/// releases it.
			/// </summary>
			sealed class NonDisposableTiffStream : TiffStream
			{
				public override void Close(object clientData)
				{
				}
			}
		}

		/// <summary>
		/// When the Rows property is 0, the row count comes from the parent's Height entry. A
		/// ReadOnlyStream then runs Decoder over baseStream. Modes other than Read and Write return
		/// null.
		/// </summary>
		internal override Stream Open(PdfStreamDataMode mode, Stream baseStream, PdfStream parentStream)
		{
			int rows = this.Rows;
			if (rows <= 0)
				rows = ((PdfInteger)parentStream.Dictionary[PdfImage.HeightEntryInfo]).Value;

			switch (mode)
			{
				case PdfStreamDataMode.Read:
					return this.CanOpenRead()
						? new ReadOnlyStream(baseStream, new Decoder(this.K, this.Columns, rows, this.BlackIs1))
						: throw CreateOpenNotSupportedException(mode);

				case PdfStreamDataMode.Write:
					throw CreateOpenNotSupportedException(mode);

				default:
					return null;
			}
		}

		/// <summary>
		/// Matches Open: true only for Read mode when K is not positive.
		/// </summary>
		internal override bool CanOpen(PdfStreamDataMode mode)
		{
			return mode == PdfStreamDataMode.Read && this.CanOpenRead();
		}

		/// <summary>
		/// Clears each entry whose stored value equals its property default, then lets the base
		/// class finish. Values are read from origDecodeParms, and changes go through the editable
		/// dictionary obtained via decodeParms. A missing or empty dictionary returns true at once.
		/// </summary>
		internal override bool OptimizeDecodeParms()
		{
			PdfDictionary origDecodeParms = DecodeParms;
			if (origDecodeParms == null || origDecodeParms.Count == 0)
				return true;

			PdfDictionary decodeParms = null;

			if (origDecodeParms.GetValue<PdfInteger>(KEntryInfo)?.Value == 0)
			{
				this.GetEditableDecodeParms(ref decodeParms)[KEntryInfo] = null;
			}
			if (origDecodeParms.GetValue<PdfBoolean>(EndOfLineEntryInfo)?.Value == false)
			{
				this.GetEditableDecodeParms(ref decodeParms)[EndOfLineEntryInfo] = null;
			}
			if (origDecodeParms.GetValue<PdfBoolean>(EncodedByteAlignEntryInfo)?.Value == false)
			{
				this.GetEditableDecodeParms(ref decodeParms)[EncodedByteAlignEntryInfo] = null;
			}
			if (origDecodeParms.GetValue<PdfInteger>(ColumnsEntryInfo)?.Value == 1728)
			{
				this.GetEditableDecodeParms(ref decodeParms)[ColumnsEntryInfo] = null;
			}
			if (origDecodeParms.GetValue<PdfInteger>(RowsEntryInfo)?.Value == 0)
			{
				this.GetEditableDecodeParms(ref decodeParms)[RowsEntryInfo] = null;
			}
			// EndOfBlock is the one entry whose default is true, so only an explicit true is
			// dropped.
			if (origDecodeParms.GetValue<PdfBoolean>(EndOfBlockEntryInfo)?.Value == true)
			{
				this.GetEditableDecodeParms(ref decodeParms)[EndOfBlockEntryInfo] = null;
			}
			if (origDecodeParms.GetValue<PdfBoolean>(BlackIs1EntryInfo)?.Value == false)
			{
				this.GetEditableDecodeParms(ref decodeParms)[BlackIs1EntryInfo] = null;
			}
			if (origDecodeParms.GetValue<PdfInteger>(DamagedRowsBeforeErrorEntryInfo)?.Value == 0)
			{
				this.GetEditableDecodeParms(ref decodeParms)[DamagedRowsBeforeErrorEntryInfo] = null;
			}

			return base.OptimizeDecodeParms();
		}

		private bool CanOpenRead()
		{
			return this.K <= 0;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo KEntryInfo
			= new PdfDictionaryEntryInfo("K", PdfValueTypes.Number, 38, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo EndOfLineEntryInfo
			= new PdfDictionaryEntryInfo("EndOfLine", PdfValueTypes.Boolean, 39, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo EncodedByteAlignEntryInfo
			= new PdfDictionaryEntryInfo("EncodedByteAlign", PdfValueTypes.Boolean, 39, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo ColumnsEntryInfo
			= new PdfDictionaryEntryInfo("Columns", PdfValueTypes.Number, 39, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo RowsEntryInfo
			= new PdfDictionaryEntryInfo("Rows", PdfValueTypes.Number, 39, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo EndOfBlockEntryInfo
			= new PdfDictionaryEntryInfo("EndOfBlock", PdfValueTypes.Boolean, 39, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo BlackIs1EntryInfo
			= new PdfDictionaryEntryInfo("BlackIs1", PdfValueTypes.Boolean, 39, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo DamagedRowsBeforeErrorEntryInfo
			= new PdfDictionaryEntryInfo("DamagedRowsBeforeError", PdfValueTypes.Number, 39, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
	}
}
