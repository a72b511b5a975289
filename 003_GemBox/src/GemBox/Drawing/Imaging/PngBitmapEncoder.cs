/*
 * Writes one image as a PNG stream. The stream has the signature, IHDR, an optional pHYs, an iCCP
 * or sRGB chunk, text chunks from metadata, PLTE and tRNS for palettes or mask colors, one IDAT
 * with filtered, zlib-compressed pixels, and then IEND. Each chunk body is written into one shared
 * MemoryStream inside a using block. When the block ends, the PngChunkWriter writes the length
 * straight to the output. It then sends the type and body through a CRC stream, appends the CRC
 * and empties the buffer. WriteFrameNative maps a frame's properties onto Write. The static map
 * picks the PNG format and any converter for each source pixel format.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using GemBox.Compression;
using GemBox.Drawing.Imaging.Png;
using GemBox.IO;

namespace GemBox.Drawing.Imaging
{
	internal sealed class PngBitmapEncoder : BitmapEncoder<PngPixelFormat>
	{
		/// <summary>
		/// Only the Unknown key is present. A converter is listed where the source layout differs
		/// from PNG's: Bgra32 swaps red and blue into RGBA order, 16-bit formats swap byte order
		/// because PNG samples are big-endian, and Cmyk32 becomes RGB and is cut to 24 bits.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Dictionary<BitmapEncodingFormat, BitmapPixelFormatMap<BitmapPixelFormat, PngPixelFormat>> toNativePixelFormatMap =
			new Dictionary<BitmapEncodingFormat, BitmapPixelFormatMap<BitmapPixelFormat, PngPixelFormat>>
			{
				{
					BitmapEncodingFormat.Unknown,
					new BitmapPixelFormatMap<BitmapPixelFormat, PngPixelFormat>
					{
						{ BitmapPixelFormat.BlackWhite, new PngPixelFormat(PngColorType.Greyscale, 1) },
						{ BitmapPixelFormat.Gray2, new PngPixelFormat(PngColorType.Greyscale, 2) },
						{ BitmapPixelFormat.Gray4, new PngPixelFormat(PngColorType.Greyscale, 4) },
						{ BitmapPixelFormat.Gray8, new PngPixelFormat(PngColorType.Greyscale, 8) },
						{ BitmapPixelFormat.Gray16, new PngPixelFormat(PngColorType.Greyscale, 16), BitmapPixelFormatConverter.EndiannessSwap16 },
						{ BitmapPixelFormat.Indexed1, new PngPixelFormat(PngColorType.Indexed, 1) },
						{ BitmapPixelFormat.Indexed2, new PngPixelFormat(PngColorType.Indexed, 2) },
						{ BitmapPixelFormat.Indexed4, new PngPixelFormat(PngColorType.Indexed, 4) },
						{ BitmapPixelFormat.Indexed8, new PngPixelFormat(PngColorType.Indexed, 8) },
						{ BitmapPixelFormat.Rgb24, new PngPixelFormat(PngColorType.Truecolor, 8) },
						{ BitmapPixelFormat.Bgra32, new PngPixelFormat(PngColorType.TruecolorWithAlpha, 8), BitmapPixelFormatConverter.Rb32Swap },
						{ BitmapPixelFormat.Pbgra32, new PngPixelFormat(PngColorType.TruecolorWithAlpha, 8), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Pbgra32ToBgra32, BitmapPixelFormatConverter.Rb32Swap) },
						{ BitmapPixelFormat.Rgb48, new PngPixelFormat(PngColorType.Truecolor, 16), BitmapPixelFormatConverter.EndiannessSwap48 },
						{ BitmapPixelFormat.Rgba64, new PngPixelFormat(PngColorType.TruecolorWithAlpha, 16), BitmapPixelFormatConverter.EndiannessSwap64 },
						{ BitmapPixelFormat.Prgba64, new PngPixelFormat(PngColorType.TruecolorWithAlpha, 16), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Prgba64ToRgba64, BitmapPixelFormatConverter.EndiannessSwap64) },
						{ BitmapPixelFormat.Cmyk32, new PngPixelFormat(PngColorType.Truecolor, 8), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Cmyk32ToRgb32, BitmapPixelFormatConverter.Rgb32ToRgb24) },
					}
				}
			};

		/// <summary>
		/// Buffers the body of the chunk now being written. The chunk writer empties it after each
		/// chunk.
		/// </summary>
		private MemoryStream chunkDataStream;
		/// <summary>
		/// The chunk type and body pass through this stream, so the CRC covers them. The length is
		/// written around it, as PNG requires.
		/// </summary>
		private Crc32CalculatorStream chunkCrc32Stream;
		/// <summary>
		/// Null means Write picks a filter from the pixel format. The FilterType getter still
		/// reports Paeth while this is unset.
		/// </summary>
		private PngFilterType? filterType;

		public PngBitmapEncoder(Stream stream)
			: base(stream, BitmapEncodingFormat.Png)
		{
			this.chunkDataStream = new MemoryStream();
			this.chunkCrc32Stream = new Crc32CalculatorStream(stream, true);

			this.PreferNativePixelFormatConversion = false;
		}

		public PngFilterType FilterType
		{
			get => this.filterType ?? PngFilterType.Paeth;
			set => this.filterType = value;
		}

		protected override IDictionary<BitmapEncodingFormat, BitmapPixelFormatMap<BitmapPixelFormat, PngPixelFormat>> ToNativePixelFormatMap
			=> toNativePixelFormatMap;

		protected override int GetBitsPerPixel(PngPixelFormat pixelFormat) => pixelFormat.BitsPerPixel;

		public void Write(int width, int height, PngPixelFormat pixelFormat, double dpiX, double dpiY, byte[] colorProfile, bool isColorProfileZlibCompressed, ColorRenderingIntent? renderingIntent, Color[] palette, int[] maskColor, ArraySegment<byte> pixels, Stream pngFilteredAndZlibCompressedPixels, IEnumerable<KeyValuePair<string, string>> metadata)
		{
			this.Stream.WriteByteString("\x89PNG\r\n\x1a\n");

			var dataStream = this.chunkDataStream;

			// The three zero bytes after the color type are compression method, filter method and
			// interlace method.
			using (this.WriteChunk(PngChunkType.IHDR))
			{
				dataStream.WriteInt32BE(width);
				dataStream.WriteInt32BE(height);
				dataStream.WriteByte((byte)pixelFormat.BitDepth);
				dataStream.WriteByte((byte)pixelFormat.ColorType);
				dataStream.WriteByte(0);
				dataStream.WriteByte(0);
				dataStream.WriteByte(0);
			}

			// pHYs is written only when both resolutions are known, that is, not NaN.
			if (!double.IsNaN(dpiX) && !double.IsNaN(dpiY))
			{
				using (this.WriteChunk(PngChunkType.pHYs))
				{
					// Converts dots per inch to pixels per meter, rounded: 96 dpi gives 96 × 10000
					// / 254 = 3779.53, plus 0.5 makes 3780.
					dataStream.WriteInt32BE((int)(dpiX * 10000d / 254d + 0.5));
					dataStream.WriteInt32BE((int)(dpiY * 10000d / 254d + 0.5));
					dataStream.WriteByte(1); // Unit is meters.
				}
			}

			if (colorProfile != null)
			{
				using (this.WriteChunk(PngChunkType.iCCP))
				{
					// The profile name ends with a null byte, followed by the compression-method
					// byte.
					dataStream.WriteByteString("Color profile");
					dataStream.WriteByte(0);
					dataStream.WriteByte(0); // Compression method is 0.

					if (isColorProfileZlibCompressed)
					{
						dataStream.WriteByteArray(colorProfile);
					}
					else
					{
						// The zlib stream is disposed inside the chunk block, so all compressed
						// bytes reach the buffer before the chunk is written out.
						using (var zLibWriteStream = new ZLibWriteOnlyStream(new ZLibHeader(8, 7, false, 2), dataStream, true))
							zLibWriteStream.WriteByteArray(colorProfile);
					}
				}
			}
			else if (renderingIntent.HasValue)
			{
				// sRGB is used only when there is no color profile, because of the else-if.
				using (this.WriteChunk(PngChunkType.sRGB))
					dataStream.WriteByte((byte)renderingIntent);
			}

			if (metadata != null)
			{
				foreach (var entry in metadata)
				{
					// Keys that are null or only whitespace are skipped. Longer keys are cut to 79
					// characters, the PNG keyword limit.
					string keyword = entry.Key?.Trim();
					if (string.IsNullOrEmpty(keyword))
						continue;

					if (keyword.Length > 79)
						keyword = keyword.Substring(0, 79);

					string text = entry.Value ?? string.Empty;

					// Text in which every character fits one byte goes to tEXt or zTXt. Any other
					// text goes to iTXt as UTF-8.
					if (text.All(c => c <= 255))
					{
						// The threshold counts characters: 256 stays uncompressed, 257 goes to
						// zTXt.
						if (text.Length <= 256)
						{
							// Store textual metadata as tEXt uncompressed chunk if text is Latin1 and at most 256 characters.
							using (this.WriteChunk(PngChunkType.tEXt))
							{
								dataStream.WriteByteString(keyword);
								dataStream.WriteByte(0);
								dataStream.WriteByteString(text);
							}
						}
						else
						{
							// Store textual metadata as zTXt compressed chunk if text is Latin1 and longer than 256 characters.
							using (this.WriteChunk(PngChunkType.zTXt))
							{
								dataStream.WriteByteString(keyword);
								dataStream.WriteByte(0);
								dataStream.WriteByte(0);

								using (var zLibWriteStream = new ZLibWriteOnlyStream(new ZLibHeader(8, 7, false, 2), dataStream, true))
									zLibWriteStream.WriteByteString(text);
							}
						}
					}
					else
					{
						// Store textual metadata as iTXt compressed and/or UTF-8 encoded chunk if text is not Latin1.
						using (this.WriteChunk(PngChunkType.iTXt))
						{
							dataStream.WriteByteString(keyword);
							dataStream.WriteByte(0);

							byte[] utf8Bytes = Encoding.UTF8.GetBytes(text);

							// Here the threshold counts UTF-8 bytes, not characters, so short text
							// with many multi-byte characters can still be compressed.
							bool isCompressed = utf8Bytes.Length > 256;
							if (isCompressed)
								dataStream.WriteByte(1);
							else
								dataStream.WriteByte(0);

							dataStream.WriteByte(0); // Compression method is 0.
							dataStream.WriteByte(0); // Language tag is empty.
							dataStream.WriteByte(0); // Translated keyword is empty.

							if (isCompressed)
							{
								using (var zLibWriteStream = new ZLibWriteOnlyStream(new ZLibHeader(8, 7, false, 2), dataStream, true))
									zLibWriteStream.WriteByteArray(utf8Bytes);
							}
							else
							{
								dataStream.WriteByteArray(utf8Bytes);
							}
						}
					}
				}
			}

			byte[] transparency = null;

			// A palette chunk is written only for palettized formats that have a palette.
			if (pixelFormat.IsPalettized && palette != null)
			{
				using (this.WriteChunk(PngChunkType.PLTE))
				{
					var transparencyList = new List<byte>();
					var buffer = new byte[palette.Length * 3];

					for (int i = 0, j = 0; i < palette.Length; i++, j += 3)
					{
						// If TryGetArgb fails for an entry, its three RGB bytes stay zero and it
						// adds no alpha value.
						if (palette[i].TryGetArgb(out byte a, out byte r, out byte g, out byte b))
						{
							transparencyList.Add(a);
							buffer[j] = r;
							buffer[j + 1] = g;
							buffer[j + 2] = b;
						}
					}

					dataStream.WriteByteArray(buffer);

					// Trim available transparency values after last palette entry which is not opaque.
					int transparencyIndex = 0;
					for (int i = transparencyList.Count - 1; i >= 0; i--)
					{
						if (transparencyList[i] != 0xFF)
						{
							transparencyIndex = i + 1;
							break;
						}
					}
					if (transparencyIndex > 0)
					{
						if (transparencyIndex < transparencyList.Count)
							transparencyList.RemoveRange(transparencyIndex, transparencyList.Count - transparencyIndex);

						transparency = transparencyList.ToArray();
					}
				}
			}

			// A mask color takes precedence over palette alphas. Each mask component is written as
			// a 16-bit big-endian value.
			if (maskColor != null || transparency != null)
			{
				using (this.WriteChunk(PngChunkType.tRNS))
				{
					if (maskColor != null)
					{
						for (int i = 0; i < maskColor.Length; i++)
							dataStream.WriteUInt16BE((ushort)maskColor[i]);
					}
					else
					{
						dataStream.WriteByteArray(transparency);
					}
				}
			}

			// All pixel data goes into one IDAT chunk. Ready-made compressed data is copied as it
			// is; otherwise the raw pixels are filtered and then zlib-compressed into the buffer.
			using (this.WriteChunk(PngChunkType.IDAT))
			{
				if (pngFilteredAndZlibCompressedPixels != null)
				{
					// Copies from the source stream's current position to its end.
					pngFilteredAndZlibCompressedPixels.CopyTo(dataStream);
				}
				else
				{
					// An explicit FilterType wins; otherwise SelectFilterType picks one from the
					// bit depth.
					using (var pngFilterWriteStream = new PngFilterWriteOnlyStream(
						this.filterType ?? SelectFilterType(pixelFormat), pixelFormat.Colors, pixelFormat.BitDepth, width,
						new ZLibWriteOnlyStream(new ZLibHeader(8, 7, false, 2), dataStream, true), false))
						pngFilterWriteStream.Write(pixels.Array, pixels.Offset, pixels.Count);
				}
			}

			// The empty block still makes the writer emit a zero length, the type and the CRC.
			using (this.WriteChunk(PngChunkType.IEND))
			{
			}
		}

		/// <summary>
		/// The color profile is passed as uncompressed, with no rendering intent and no mask color.
		/// Metadata keys and values are turned into strings, and a null key is later skipped by
		/// Write.
		/// </summary>
		protected override void WriteFrameNative(BitmapFrame bitmapFrame, ArraySegment<byte> buffer, PngPixelFormat sourcePixelFormat, PngPixelFormat destinationPixelFormat)
		{
			int width = bitmapFrame.Width;
			int height = bitmapFrame.Height;
			PngPixelFormat pixelFormat = destinationPixelFormat;

			double dpiX = bitmapFrame.DpiX;
			double dpiY = bitmapFrame.DpiY;

			byte[] colorProfile = bitmapFrame.ColorProfile;
			bool isColorProfileZlibCompressed = false;

			ColorRenderingIntent? renderingIntent = null;

			Color[] palette = bitmapFrame.Palette;

			// Limits the pixel bytes to the destination format's stride times the frame height,
			// which ignores any extra space in the buffer.
			var pixels = new ArraySegment<byte>(buffer.Array, buffer.Offset, destinationPixelFormat.BitsPerPixel.GetStride(bitmapFrame.Width) * bitmapFrame.Height);

			var metadata = bitmapFrame.Metadata?.Select(entry => new KeyValuePair<string, string>(entry.Key?.ToString(), entry.Value?.ToString()));

			this.Write(width, height, pixelFormat, dpiX, dpiY, colorProfile, isColorProfileZlibCompressed, renderingIntent, palette, maskColor: null, pixels, pngFilteredAndZlibCompressedPixels: null, metadata);
		}

		/// <summary>
		/// This is reached only when FilterType was never set.
		/// </summary>
		private static PngFilterType SelectFilterType(PngPixelFormat pixelFormat) =>
			// If bit depth is less than 8-bits, then we can not choose anything else but filter type 0 (none).
			pixelFormat.BitDepth < 8 ? PngFilterType.None : PngFilterType.Paeth;

		/// <summary>
		/// Clearing the fields makes a second call skip the stream disposal, though base.Dispose
		/// runs each time.
		/// </summary>
		public override void Dispose()
		{
			if (this.chunkDataStream != null)
			{
				this.chunkDataStream.Dispose();
				this.chunkCrc32Stream.Dispose();
				this.chunkDataStream = null;
				this.chunkCrc32Stream = null;
			}

			base.Dispose();
		}

		/// <summary>
		/// Write a chunk's body to chunkDataStream inside the using block this returns. Chunks must
		/// not nest, because they share one buffer and one CRC state.
		/// </summary>
		private PngChunkWriter WriteChunk(PngChunkType chunkType) => new PngChunkWriter(this, chunkType);

		private readonly struct PngChunkWriter : IDisposable
		{
			private readonly PngBitmapEncoder encoder;
			private readonly PngChunkType chunkType;

			internal PngChunkWriter(PngBitmapEncoder encoder, PngChunkType chunkType)
			{
				this.encoder = encoder;
				this.chunkType = chunkType;
			}

			public void Dispose()
			{
				var dataStream = this.encoder.chunkDataStream;
				var stream = this.encoder.Stream;
				var crc32Stream = this.encoder.chunkCrc32Stream;

				// The buffer holds exactly this chunk's body, because the previous chunk emptied
				// it.
				int length = (int)dataStream.Length;

				// Written straight to the output, not through the CRC stream, so the length is
				// left out of the checksum.
				stream.WriteInt32BE(length);

				crc32Stream.WriteInt32BE((int)this.chunkType);

				// GetBuffer avoids a copy; only the first length bytes of it are valid.
				crc32Stream.Write(dataStream.GetBuffer(), 0, length);
				crc32Stream.WriteCrc32(stream); // Writes the CRC value.

				// Reset dataStream - this must be after crc32Stream calculation above.
				dataStream.SetLength(0);
				// Resets the CRC so that the next chunk's checksum starts fresh.
				crc32Stream.Reset();
			}
		}
	}
}
