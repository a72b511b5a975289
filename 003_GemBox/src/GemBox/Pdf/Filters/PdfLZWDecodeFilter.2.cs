/*
 * Implements the PDF LZWDecode filter: its predictor settings live in the DecodeParms dictionary,
 * and Open wraps a stream in an LZW decoder or encoder, with an optional TIFF or PNG predictor
 * stream layered on top. On the read side, the first Read decodes the whole base stream into
 * memory, and later reads are served from that buffer. On the write side, every write is buffered,
 * and the encoded bytes reach the base stream only when the stream is disposed. Default values
 * (Predictor 1, Colors 1, BitsPerComponent 8, Columns 1, EarlyChange true) are kept as absent
 * entries: setters store null for them, and OptimizeDecodeParms strips explicit defaults.
 */
using GemBox.Compression;
using GemBox.IO;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace GemBox.Pdf.Filters
{
	#region PdfLZWDecodeFilter

	internal sealed class PdfLZWDecodeFilter : PdfFilter
	{
		#region Constructors

		internal PdfLZWDecodeFilter(PdfFilterCollection parent, int index) : base(parent, index)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Descriptors for the decode-parameter keys this filter reads and writes; each is
		/// optional, and an absent entry means the matching getter returns its default.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo PredictorEntryInfo = new PdfDictionaryEntryInfo("Predictor", PdfValueTypes.Number, 35, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo ColorsEntryInfo = new PdfDictionaryEntryInfo("Colors", PdfValueTypes.Number, 35, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo BitsPerComponentEntryInfo = new PdfDictionaryEntryInfo("BitsPerComponent", PdfValueTypes.Number, 36, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo ColumnsEntryInfo = new PdfDictionaryEntryInfo("Columns", PdfValueTypes.Number, 36, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo EarlyChangeEntryInfo = new PdfDictionaryEntryInfo("EarlyChange", PdfValueTypes.Number, 36, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		/// <summary>
		/// Raw Predictor entry; the setter normalises the value before storing it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfInteger PredictorInteger
		{
			get
			{
				return DecodeParms.GetValue<PdfInteger>(PredictorEntryInfo);
			}

			set
			{
				// Values below 1 are rejected; a null value passes, because a lifted comparison
				// with null is false.
				if (value?.Value < 1)
					throw new ArgumentOutOfRangeException(nameof(value), value, Messages.ArgumentLessThan(1));

				// 1 is the default, so it is removed from the dictionary instead of being written.
				if (value?.Value == 1)
					value = null;

				var decodeParms = GetEditableDecodeParms();

				decodeParms[PredictorEntryInfo] = value;

				// Removing the predictor also removes Colors, BitsPerComponent and Columns, whose
				// setters all require Predictor greater than 1.
				if (value == null)
				{
					decodeParms[ColorsEntryInfo] = null;
					decodeParms[BitsPerComponentEntryInfo] = null;
					decodeParms[ColumnsEntryInfo] = null;
				}
			}
		}

		public int Predictor
		{
			get
			{
				return PredictorInteger?.Value ?? 1;
			}

			set
			{
				// 1 becomes null (absent); any other value below 1 reaches the range check in
				// PredictorInteger and throws.
				PredictorInteger = value == 1 ? null : PdfInteger.Create(value);
			}
		}

		public PdfPredictorFunction PredictorFunction
		{
			get
			{
				var predictorInteger = PredictorInteger;
				if (predictorInteger == null)
					return PdfPredictorFunction.None;

				// An integer with no matching enum member gives the default value 0, which CanOpen
				// reports as not openable.
				return PdfEnum.GetEnum<PdfPredictorFunction>(predictorInteger).GetValueOrDefault();
			}

			set
			{
				PredictorInteger = value == PdfPredictorFunction.None ? null : PdfEnum.GetInteger(value);
			}
		}

		public int Colors
		{
			get
			{
				return DecodeParms.GetValue<PdfInteger>(ColorsEntryInfo)?.Value ?? 1;
			}

			set
			{
				if (value < 1)
					throw new ArgumentOutOfRangeException(nameof(value), value, Messages.ArgumentLessThan(1));

				// Colors, BitsPerComponent and Columns can only be set after Predictor is above 1;
				// setting them earlier throws InvalidOperationException.
				if (Predictor <= 1)
					throw new InvalidOperationException("Predictor is not greater than 1.");

				GetEditableDecodeParms()[ColorsEntryInfo] = value == 1 ? null : PdfInteger.Create(value);
			}
		}

		public int BitsPerComponent
		{
			get
			{
				return DecodeParms.GetValue<PdfInteger>(BitsPerComponentEntryInfo)?.Value ?? 8;
			}

			set
			{
				// The value must be one of ValidBitsPerComponent; it is checked before the
				// predictor, so a bad value throws ArgumentOutOfRangeException even when no
				// predictor is set.
				if (Array.IndexOf(ValidBitsPerComponent, value) < 0)
					throw new ArgumentOutOfRangeException(nameof(value), value, Messages.ArgumentMustBeOneOfTheFollowing(ValidBitsPerComponent));

				if (Predictor <= 1)
					throw new InvalidOperationException("Predictor is not greater than 1.");

				GetEditableDecodeParms()[BitsPerComponentEntryInfo] = value == 8 ? null : PdfInteger.Create(value);
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly int[] ValidBitsPerComponent = new[] { 1, 2, 4, 8, 16 };

		public int Columns
		{
			get
			{
				return DecodeParms.GetValue<PdfInteger>(ColumnsEntryInfo)?.Value ?? 1;
			}

			set
			{
				if (value < 1)
					throw new ArgumentOutOfRangeException(nameof(value), value, Messages.ArgumentLessThan(1));

				if (Predictor <= 1)
					throw new InvalidOperationException("Predictor is not greater than 1.");

				GetEditableDecodeParms()[ColumnsEntryInfo] = value == 1 ? null : PdfInteger.Create(value);
			}
		}

		public bool EarlyChange
		{
			get
			{
				// An absent entry reads as 1 and so as true; any non-zero value is true.
				return (DecodeParms.GetValue<PdfInteger>(EarlyChangeEntryInfo)?.Value ?? 1) != 0;
			}

			set
			{
				// true is stored as an absent entry and false as an explicit 0.
				GetEditableDecodeParms()[EarlyChangeEntryInfo] = value ? null : PdfInteger.Zero;
			}
		}

		#endregion

		#region Public methods

		public override PdfFilterType FilterType => PdfFilterType.LZWDecode;

		internal override Stream Open(PdfStreamDataMode mode, Stream baseStream, PdfStream parentStream)
		{
			var predictorFunction = PredictorFunction;

			switch (mode)
			{
				case PdfStreamDataMode.Read:
					// The LZW stream is innermost, so a predictor stream wrapped around it
					// receives bytes that are already LZW-decoded.
					switch (predictorFunction)
					{
						case PdfPredictorFunction.None:
							return new ReadOnlyStream(baseStream);

						case PdfPredictorFunction.TIFF2:
							return new TiffPredictorReadOnlyStream(Colors, BitsPerComponent, Columns, new ReadOnlyStream(baseStream));

						default:
							return new PngFilterReadOnlyStream(Colors, BitsPerComponent, Columns, new ReadOnlyStream(baseStream));
					}

				case PdfStreamDataMode.Write:
					switch (predictorFunction)
					{
						case PdfPredictorFunction.None:
							return new WriteOnlyStream(baseStream);

						case PdfPredictorFunction.TIFF2:
							return new TiffPredictorWriteOnlyStream(Colors, BitsPerComponent, Columns, new WriteOnlyStream(baseStream));

						default:
							// Predictor values from 10 up map onto PngFilterType by subtracting
							// 10; for example, predictor 12 becomes 2.
							return new PngFilterWriteOnlyStream((PngFilterType)((int)predictorFunction - 10), Colors, BitsPerComponent, Columns, new WriteOnlyStream(baseStream));
					}

				default:
					// Any other mode gives null.
					return null;
			}
		}

		internal override bool CanOpen(PdfStreamDataMode mode)
		{
			// Returns false only for an unknown predictor, which reads back as 0.
			return (int)PredictorFunction != 0;
		}

		/// <summary>
		/// Strips entries that hold their default value; a null or empty dictionary returns true at
		/// once without going to the base method.
		/// </summary>
		internal override bool OptimizeDecodeParms()
		{
			var decodeParms = DecodeParms;
			if (decodeParms == null || decodeParms.Count == 0)
				return true;

			PdfDictionary optimizedDecodeParms = null;

			if (decodeParms.GetValue<PdfInteger>(PredictorEntryInfo)?.Value == 1)
				GetEditableDecodeParms(ref optimizedDecodeParms)[PredictorEntryInfo] = null;
			if (decodeParms.GetValue<PdfInteger>(ColorsEntryInfo)?.Value == 1)
				GetEditableDecodeParms(ref optimizedDecodeParms)[ColorsEntryInfo] = null;
			if (decodeParms.GetValue<PdfInteger>(BitsPerComponentEntryInfo)?.Value == 8)
				GetEditableDecodeParms(ref optimizedDecodeParms)[BitsPerComponentEntryInfo] = null;
			if (decodeParms.GetValue<PdfInteger>(ColumnsEntryInfo)?.Value == 1)
				GetEditableDecodeParms(ref optimizedDecodeParms)[ColumnsEntryInfo] = null;

			var earlyChangeIntegerValue = decodeParms.GetValue<PdfInteger>(EarlyChangeEntryInfo);
			// Any non-zero EarlyChange reads the same as an absent one, so it is dropped; only an
			// explicit 0 is kept.
			if (earlyChangeIntegerValue != null && earlyChangeIntegerValue.Value != 0)
				GetEditableDecodeParms(ref optimizedDecodeParms)[EarlyChangeEntryInfo] = null;

			return base.OptimizeDecodeParms();
		}

		#endregion

		#region ReadOnlyStream

		private sealed class ReadOnlyStream : ReadOnlyTransformStream
		{
			#region Constructors

			public ReadOnlyStream(Stream baseStream) : base(baseStream)
			{
			}

			#endregion

			#region Methods

			/// <summary>
			/// The first call decodes the entire base stream into bufferStream; this and later
			/// calls copy from that buffer and return 0 once it is exhausted.
			/// </summary>
			public override int Read(byte[] buffer, int offset, int count)
			{
				if (bufferStream == null)
				{
					decoder.Decode(BaseStream, bufferStream = new MemoryStream());
					bufferStream.Position = 0;
				}

				return bufferStream.Read(buffer, offset, count);
			}

			#endregion

			#region Decoder

			private sealed class Decoder : IDecoder
			{
				#region Methods

				/// <summary>
				/// Reads bytes one at a time into inputWindow until they complete a code, then acts
				/// on it: 256 resets the table, 257 stops, and any other code is expanded and
				/// written to outputStream.
				/// </summary>
				public void Decode(Stream inputStream, Stream outputStream)
				{
					var endOfFile = false;
					var totalByteCount = 0;
					var byt = 0;

					ClearTable();
					oldCode = -1;

					while ((byt = inputStream.ReadByte()) != -1)
					{
						var b = (byte)byt;

						// After the end marker, the byte read in this iteration is discarded and
						// the loop stops.
						if (endOfFile)
							break;

						inputWindow[totalByteCount++] = b;

						// This is the number of new bytes needed to complete a code, given the
						// currentBits left over. For example, at the start (0 bits, 9-bit codes)
						// it is (9+7)/8 = 2; after one code leaves 7 bits, it is (9-7+7)/8 = 1.
						if ((bitsToGet - currentBits + 7) / 8 == totalByteCount)
						{
							var code = NextCode;
							switch (code)
							{
								case 256: // Clear table marker
									ClearTable();
									oldCode = -1;
									break;

								case 257: // End of data marker
									endOfFile = true;
									break;

								default:
									if (code >= 0 && code <= 4095)
									{
										// A code past the next free index, or equal to it with no
										// previous code, cannot be rebuilt, so decoding ends.
										if (code > tableIndex || (code == tableIndex && oldCode < 0))
											endOfFile = true;
										else
											Decode(outputStream, code);
									}
									break;
							}

							totalByteCount = 0;
						}
					}
				}

				/// <summary>
				/// Shifts the one or two buffered bytes into currentData, then takes the oldest
				/// bitsToGet unconsumed bits as the code. Bits shifted past the top of the int are
				/// lost, but the mask keeps only the code's width.
				/// </summary>
				private int NextCode
				{
					get
					{
						var bytePointer = 0;

						try
						{
							currentData = (currentData << 8) | (inputWindow[bytePointer++] & 255);
							currentBits += 8;

							if (currentBits < bitsToGet)
							{
								currentData = (currentData << 8) | (inputWindow[bytePointer++] & 255);
								currentBits += 8;
							}

							var code = (currentData >> currentBits - bitsToGet) & andTable[bitsToGet - 9];
							currentBits -= bitsToGet;

							return code;
						}
						catch
						{
							// Any exception during extraction is reported as the end-of-data code
							// 257, which stops the decode loop.
							return 257;
						}
					}
				}

				/// <summary>
				/// Starts a fresh table with entries 0 to 255 as single bytes; 256 and 257 are
				/// reserved, so the first learned entry is 258, read at 9 bits.
				/// </summary>
				private void ClearTable()
				{
					lzwTable = new byte[4096][];
					for (var i = 0; i < 256; i++)
					{
						lzwTable[i] = new byte[1];
						lzwTable[i][0] = (byte)i;
					}

					tableIndex = 258;
					bitsToGet = 9;
				}

				/// <summary>
				/// Expands one code to its bytes, writes them, and learns the entry formed by the
				/// previous code's string plus the first byte of this one.
				/// </summary>
				private void Decode(Stream outputStream, int code)
				{
					byte[] data, prefix;

					if (code < tableIndex)
					{
						data = lzwTable[code];

						// The first code after a clear has no predecessor, so no entry is learned.
						if (oldCode >= 0)
						{
							prefix = lzwTable[oldCode];
							AddEntry(prefix, data[0]);
						}
					}
					else
					{
						// The code is the entry about to be created: its string is the previous
						// string plus that string's own first byte, so a previous "AB" gives
						// "ABA".
						prefix = lzwTable[oldCode];
						var prefixLength = prefix.Length;

						data = new byte[prefixLength + 1];
						Buffer.BlockCopy(prefix, 0, data, 0, prefixLength);
						data[prefixLength] = prefix[0];

						AddEntry(prefix, data[0]);
					}

					outputStream.Write(data, 0, data.Length);
					oldCode = code;
				}

				/// <summary>
				/// Appends the previous string plus one byte as the next entry, and widens the code
				/// size when the table grows.
				/// </summary>
				private void AddEntry(byte[] oldBytes, byte newByte)
				{
					// Once all 4096 slots are filled, no more entries are learned, and the width
					// stays at 12 bits until a clear code.
					if (tableIndex >= lzwTable.Length)
						return;

					var oldBytesLength = oldBytes.Length;

					var newBytes = new byte[oldBytesLength + 1];
					Buffer.BlockCopy(oldBytes, 0, newBytes, 0, oldBytesLength);
					newBytes[oldBytesLength] = newByte;

					lzwTable[tableIndex++] = newBytes;

					// These thresholds are one below the encoder's 512/1024/2048 because the
					// decoder learns each entry one code after the encoder does.
					switch (tableIndex)
					{
						case 511:
							bitsToGet = 10;
							break;

						case 1023:
							bitsToGet = 11;
							break;

						case 2047:
							bitsToGet = 12;
							break;
					}
				}

				#endregion

				#region Data

				private byte[][] lzwTable;
				/// <summary>
				/// currentData and currentBits carry leftover bits from one code to the next;
				/// inputWindow holds at most two bytes, which is enough for a 12-bit code.
				/// </summary>
				private int currentData;
				private int currentBits;
				private int tableIndex;
				private int oldCode;

				private readonly byte[] inputWindow = new byte[2];
				private int bitsToGet = 9;

				/// <summary>
				/// Masks for code widths 9 to 12, indexed by bitsToGet - 9.
				/// </summary>
				private static readonly int[] andTable = new[] { 511, 1023, 2047, 4095 };

				#endregion
			}

			#endregion

			#region Data

			private MemoryStream bufferStream;
			private readonly IDecoder decoder = new Decoder();

			#endregion
		}

		#endregion

		#region WriteOnlyStream

		private sealed class WriteOnlyStream : WriteOnlyTransformStream
		{
			#region Constructors

			public WriteOnlyStream(Stream baseStream) : base(baseStream)
			{
			}

			#endregion

			#region Methods

			/// <summary>
			/// Only buffers the data; nothing reaches BaseStream until Dispose.
			/// </summary>
			public override void Write(byte[] buffer, int offset, int count)
			{
				bufferStream.Write(buffer, offset, count);
			}

			/// <summary>
			/// Encodes the whole buffer into BaseStream before base.Dispose runs, then drops the
			/// buffer so a second dispose does nothing.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					if (bufferStream != null)
					{
						bufferStream.Position = 0;

						encoder.Encode(bufferStream, BaseStream);

						bufferStream.Dispose();
						bufferStream = null;
					}
				}

				base.Dispose(disposing);
			}

			#endregion

			#region Encoder

			private sealed class Encoder : IEncoder
			{
				#region LZWTableKey

				/// <summary>
				/// Compares byte sequences by content, so they can serve as dictionary keys in the
				/// string table.
				/// </summary>
				private sealed class LZWTableKey : IEquatable<LZWTableKey>
				{
					#region Data

					/// <summary>
					/// -1 means the hash has not been computed yet.
					/// </summary>
					private int hashCode = -1;

					#endregion

					#region Constructors

					public LZWTableKey(byte[] bytes)
					{
						Bytes = bytes;
					}

					#endregion

					#region Properties

					public byte[] Bytes
					{
						get;
					}

					#endregion

					#region Methods

					public bool Equals(LZWTableKey other)
					{
						if (other == null)
							return false;

						if (ReferenceEquals(this, other))
							return true;

						if (Bytes.Length != other.Bytes.Length)
							return false;

						for (var i = 0; i < Bytes.Length; i++)
						{
							if (Bytes[i] != other.Bytes[i])
								return false;
						}

						return true;
					}

					public override bool Equals(object obj)
					{
						return Equals(obj as LZWTableKey);
					}

					/// <summary>
					/// Polynomial hash with seed 17 and multiplier 31 over the bytes; the result is
					/// cached while it stays non-negative.
					/// </summary>
					public override int GetHashCode()
					{
						if (hashCode < 0)
						{
							hashCode = 17;
							foreach (var x in Bytes)
							{
								hashCode = (hashCode * 31) + x;
							}
						}

						return hashCode;
					}

					#endregion
				}

				#endregion

				#region Methods

				/// <summary>
				/// Greedy LZW: the current match grows while it is in the table, and on a miss the
				/// match's code is emitted and the extended string is learned. For example, "ABAB"
				/// gives the codes 256, 65, 66, 258, 257 and learns AB=258 and BA=259. Empty input
				/// gives only 256 and 257.
				/// </summary>
				public void Encode(Stream inputStream, Stream outputStream)
				{
					ClearTable(outputStream);

					var prefixBytes = new List<byte>();

					var oldTableIndex = -1;
					int @byte;

					while ((@byte = inputStream.ReadByte()) != -1)
					{
						var b = (byte)@byte;

						prefixBytes.Add(b);

						var tableIndexKey = new LZWTableKey(prefixBytes.ToArray());

						if (lzwTable.TryGetValue(tableIndexKey, out var tableIndex))
						{
							oldTableIndex = tableIndex;
						}
						else
						{
							WriteCode(outputStream, oldTableIndex);
							AddEntry(outputStream, tableIndexKey);

							prefixBytes.Clear();
							prefixBytes.Add(b);

							// The match restarts from the byte that missed; every single byte is
							// always in the table.
							oldTableIndex = lzwTable[new LZWTableKey(prefixBytes.ToArray())];
						}
					}

					if (prefixBytes.Count > 0)
					{
						WriteCode(outputStream, oldTableIndex >= 0 ? oldTableIndex : lzwTable[new LZWTableKey(prefixBytes.ToArray())]);
						// Widens for the entry the decoder will learn from this last code, so 257
						// is written at the width the decoder expects; if that reaches 4096, a
						// clear code is written first.
						SetBitsToGet(outputStream, tableIndex + 1);

						prefixBytes.Clear();
					}

					WriteCode(outputStream, 257);
					// Flushes the remaining partial bytes, padding them with zero bits.
					WriteEnd(outputStream);
				}

				/// <summary>
				/// Writes the clear code at the current width before the reset, so the decoder
				/// resets in step; at the start of Encode, it is written at 9 bits.
				/// </summary>
				private void ClearTable(Stream outputStream)
				{
					WriteCode(outputStream, 256);

					lzwTable = new Dictionary<LZWTableKey, int>(4096);

					for (var i = 0; i < 256; i++)
					{
						lzwTable.Add(new LZWTableKey(new byte[] { (byte)i }), i);
					}

					tableIndex = 258;
					bitsToGet = 9;
				}

				private void WriteCode(Stream outputStream, int code)
				{
					// Codes are packed most significant bit first below any pending bits; with 0
					// pending bits and 9-bit codes, the shift of 23 puts the code in the top 9
					// bits.
					currentData |= code << (32 - bitsToGet - currentBits);
					currentBits += bitsToGet;

					// Two whole bytes are flushed whenever 16 or more bits are pending, so at most
					// 27 bits are ever held.
					if (currentBits >= 16)
					{
						outputStream.WriteByte((byte)(currentData >> 24));
						outputStream.WriteByte((byte)(currentData >> 16));
						currentData <<= 16;
						currentBits -= 16;
					}
				}

				private void WriteEnd(Stream outputStream)
				{
					if (currentBits > 0)
					{
						outputStream.WriteByte((byte)(currentData >> 24));

						if (currentBits > 8)
							outputStream.WriteByte((byte)(currentData >> 16));
					}

					currentData = 0;
					currentBits = 0;
				}

				/// <summary>
				/// Learns the next index and adjusts the width; reaching 4096 writes a clear code
				/// and resets the table.
				/// </summary>
				private void AddEntry(Stream outputStream, LZWTableKey lzwTableKey)
				{
					lzwTable.Add(lzwTableKey, tableIndex++);

					SetBitsToGet(outputStream, tableIndex);
				}

				private void SetBitsToGet(Stream outputStream, int lzwTableIndex)
				{
					switch (lzwTableIndex)
					{
						case 512:
							bitsToGet = 10;
							break;

						case 1024:
							bitsToGet = 11;
							break;

						case 2048:
							bitsToGet = 12;
							break;

						case 4096:
							ClearTable(outputStream);
							break;
					}
				}

				#endregion

				#region Data

				private Dictionary<LZWTableKey, int> lzwTable;
				private int tableIndex;
				private int currentData;
				private int currentBits;

				private int bitsToGet = 9;

				#endregion
			}

			#endregion

			#region Data

			private MemoryStream bufferStream = new MemoryStream();
			private readonly IEncoder encoder = new Encoder();

			#endregion
		}

		#endregion
	}

	#endregion
}
