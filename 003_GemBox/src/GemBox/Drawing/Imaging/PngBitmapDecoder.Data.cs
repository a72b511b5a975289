/*
 * Parses a PNG stream into decoder state in one pass over its chunks. IHDR gives size and pixel
 * format, PLTE the palette, tRNS a color key or per-entry palette alpha, iCCP the compressed color
 * profile, sRGB the rendering intent and pHYs the resolution. IDAT chunks are only recorded by
 * position, so pixel data is inflated later, on demand. Chunks are handled in stream order: PLTE
 * and tRNS rely on IHDR having come first, and indexed tRNS relies on PLTE. The two static maps
 * translate between PNG color type and bit depth pairs and library pixel formats.
 */
using GemBox.Drawing.Imaging.Pixels;
using GemBox.Drawing.Imaging.Png;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GemBox.Compression;
using GemBox.IO;

namespace GemBox.Drawing.Imaging
{
	internal sealed partial class PngBitmapDecoder : BitmapDecoder<PngPixelFormat>
	{
		/// <summary>
		/// There is no gray+alpha library format, so greyscale with alpha maps to Bgra32 or Rgba64.
		/// ReadPixelsNative widens such pixels with a converter to match.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Dictionary<PngPixelFormat, BitmapPixelFormat> fromNativePixelFormatMap = new()
		{
			{ new PngPixelFormat(PngColorType.Greyscale, 1), BitmapPixelFormat.BlackWhite },
			{ new PngPixelFormat(PngColorType.Greyscale, 2), BitmapPixelFormat.Gray2 },
			{ new PngPixelFormat(PngColorType.Greyscale, 4), BitmapPixelFormat.Gray4 },
			{ new PngPixelFormat(PngColorType.Greyscale, 8), BitmapPixelFormat.Gray8 },
			{ new PngPixelFormat(PngColorType.Greyscale, 16), BitmapPixelFormat.Gray16 },
			{ new PngPixelFormat(PngColorType.Indexed, 1), BitmapPixelFormat.Indexed1 },
			{ new PngPixelFormat(PngColorType.Indexed, 2), BitmapPixelFormat.Indexed2 },
			{ new PngPixelFormat(PngColorType.Indexed, 4), BitmapPixelFormat.Indexed4 },
			{ new PngPixelFormat(PngColorType.Indexed, 8), BitmapPixelFormat.Indexed8 },
			{ new PngPixelFormat(PngColorType.Truecolor, 8), BitmapPixelFormat.Rgb24 },
			{ new PngPixelFormat(PngColorType.TruecolorWithAlpha, 8), BitmapPixelFormat.Bgra32 },
			{ new PngPixelFormat(PngColorType.Truecolor, 16), BitmapPixelFormat.Rgb48 },
			{ new PngPixelFormat(PngColorType.TruecolorWithAlpha, 16), BitmapPixelFormat.Rgba64 },
			{ new PngPixelFormat(PngColorType.GreyscaleWithAlpha, 8), BitmapPixelFormat.Bgra32 },
			{ new PngPixelFormat(PngColorType.GreyscaleWithAlpha, 16), BitmapPixelFormat.Rgba64 }
		};

		protected override IDictionary<PngPixelFormat, BitmapPixelFormat> FromNativePixelFormatMap
			=> fromNativePixelFormatMap;

		/// <summary>
		/// Each library format is paired with a PNG format and, where needed, a converter. 16-bit
		/// formats get an endianness swap because PNG stores samples big-endian, Bgra32 gets a
		/// red-blue swap, and premultiplied and CMYK formats get a chain built with Compose.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly BitmapPixelFormatMap<BitmapPixelFormat, PngPixelFormat> toNativePixelFormatMap = new()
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
			{ BitmapPixelFormat.Pbgra32, new PngPixelFormat(PngColorType.TruecolorWithAlpha, 8), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rb32Swap, BitmapPixelFormatConverter.Bgra32ToPbgra32) },
			{ BitmapPixelFormat.Rgb48, new PngPixelFormat(PngColorType.Truecolor, 16), BitmapPixelFormatConverter.EndiannessSwap48 },
			{ BitmapPixelFormat.Rgba64, new PngPixelFormat(PngColorType.TruecolorWithAlpha, 16), BitmapPixelFormatConverter.EndiannessSwap64 },
			{ BitmapPixelFormat.Prgba64, new PngPixelFormat(PngColorType.TruecolorWithAlpha, 16), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.EndiannessSwap64, BitmapPixelFormatConverter.Rgba64ToPrgba64) },
			{ BitmapPixelFormat.Cmyk32, new PngPixelFormat(PngColorType.Truecolor, 8), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rgb24ToRgb32, BitmapPixelFormatConverter.Rgb32ToCmyk32) }
		};

		protected override BitmapPixelFormatMap<BitmapPixelFormat, PngPixelFormat> ToNativePixelFormatMap
			=> toNativePixelFormatMap;

		protected override HashSet<Mapping> BuggyNativePixelFormatConversions => throw new NotSupportedException();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly double dpiX = double.NaN;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly double dpiY = double.NaN;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int width;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int height;
		private readonly PngPixelFormat pixelFormat;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Color[] palette;
		/// <summary>
		/// Every IDAT chunk in stream order; their data joined together forms one zlib stream.
		/// </summary>
		private readonly List<PngChunk> dataChunks = new();	
		/// <summary>
		/// Stays 12 unless IHDR reports a non-zero compression, filter or interlace method, in
		/// which case it becomes 0.
		/// </summary>
		private readonly int minPdfVersion = 12;
		private readonly byte[] compressedColorProfile;
		private readonly ColorRenderingIntent? renderingIntent;
		private readonly int[] maskColor;
		private readonly byte[] paletteAlpha;

		internal PngBitmapDecoder(Stream stream)
			: base(stream, BitmapEncodingFormat.Png)
		{
			PreferNativePixelFormatConversion = false;

			// While the loop body runs, EnumerateChunks leaves the stream at the start of the
			// chunk's data. It then moves to the next chunk by offset itself, so how many bytes a
			// case reads does not affect the walk.
			foreach (var chunk in EnumerateChunks(stream, 0, stream.Length))
			{
				switch (chunk.ChunkType)
				{
					case PngChunkType.IHDR:
						width = stream.ReadInt32BE();
						height = stream.ReadInt32BE();
						if (width <= 0 || height <= 0)
							throw new InvalidDataException("Invalid PNG image dimensions.");

						// IHDR stores bit depth before color type. The next three bytes are the
						// compression, filter and interlace methods, and pixels are readable only
						// when all three are 0. The && stops reading at the first non-zero byte,
						// which does not matter because the next chunk is located by offset.
						pixelFormat = new PngPixelFormat(stream.ReadByte(), (PngColorType)(byte)stream.ReadByte());
						if (stream.ReadByte() == 0 && stream.ReadByte() == 0 && stream.ReadByte() == 0)
						{
							CanReadPixels = true;
						}
						else
						{
							minPdfVersion = 0;
						}

						break;
					case PngChunkType.PLTE:
						if (pixelFormat.ColorType == PngColorType.Indexed)
						{
							// Each entry is three bytes and becomes an opaque color; a length not
							// divisible by 3 drops the leftover bytes. A palette in a non-indexed
							// image is ignored.
							if (chunk.Length > stream.Length - stream.Position)
								throw new InvalidDataException("PNG palette chunk exceeds the stream length.");

							palette = new Color[chunk.Length / 3];
							for (var i = 0; i < palette.Length; i++)
								palette[i] = new Color(255, (byte)stream.ReadByte(), (byte)stream.ReadByte(), (byte)stream.ReadByte());
						}

						break;
					case PngChunkType.IDAT:
						dataChunks.Add(chunk);
						break;
					case PngChunkType.tRNS:
						switch (pixelFormat.ColorType)
						{
							case PngColorType.Greyscale:
								// Greyscale gets one 16-bit key; Truecolor gets three, for red,
								// green and blue.
								maskColor = new int[] { stream.ReadUInt16BE() };
								break;
							case PngColorType.Truecolor:
								maskColor = new int[] { stream.ReadUInt16BE(), stream.ReadUInt16BE(), stream.ReadUInt16BE() };
								break;
							case PngColorType.Indexed:
								if (palette == null)
									break;

								bool anyTransparency = false;
								// Entries past the end of the tRNS data keep the opacity PLTE gave
								// them. If every listed alpha is 255 the array is dropped, and
								// ReadIndexed then treats the image as opaque.
								paletteAlpha = new byte[Math.Min(chunk.Length, palette.Length)];
								for (var i = 0; i < paletteAlpha.Length; i++)
								{
									byte alpha = (byte)stream.ReadByte();
									paletteAlpha[i] = alpha;
									if (alpha != byte.MaxValue)
									{
										palette[i] = palette[i].SetOpacity(alpha);
										anyTransparency = true;
									}
								}

								if (!anyTransparency)
									paletteAlpha = null;

								break;
						}
						break;
					case PngChunkType.iCCP:
						string profileName = stream.ReadByteStringNullTerminated();
						stream.ReadByte(); // compressionType
						// The 2 covers the name's null terminator and the compression-method byte.
						// A 100-byte chunk whose name has 3 characters leaves 95 bytes of
						// compressed profile.
						int compressedColorProfileLength = chunk.Length - profileName.Length - 2;
						if (compressedColorProfileLength < 0 || compressedColorProfileLength > stream.Length - stream.Position)
							throw new InvalidDataException("Invalid PNG color profile chunk length.");

						compressedColorProfile = new byte[compressedColorProfileLength];
						stream.ReadByteArray(compressedColorProfile);
						break;
					case PngChunkType.sRGB:
						renderingIntent = (ColorRenderingIntent)(byte)stream.ReadByte();
						break;
					case PngChunkType.pHYs:
						int pixelsPerUnitX = stream.ReadInt32BE();
						int pixelsPerUnitY = stream.ReadInt32BE();
						if (stream.ReadByte() == 1)
						{
							// Unit 1 means pixels per meter, and multiplying by 0.0254 meters per
							// inch gives dpi, so 3780 becomes 96.012. Any other unit leaves both
							// values NaN.
							dpiX = pixelsPerUnitX * .0254;
							dpiY = pixelsPerUnitY * .0254;
						}

						break;
				}
			}
		}

		/// <summary>
		/// Checks for the PNG signature at streamPosition and yields nothing without it. Otherwise
		/// it lazily yields each chunk's offset (the position of its length field), its data length
		/// and its type. Offsets advance by the stored length, so no chunk data is read here. A
		/// negative length stops the walk. The caller's position is put back once the loop runs to
		/// the end.
		/// </summary>
		internal static IEnumerable<PngChunk> EnumerateChunks(Stream stream, long streamPosition, long streamLength)
		{
			long previousPosition = stream.Position;
			stream.Position = streamPosition;

			if (stream.ReadByteString("\u0089PNG\r\n\u001A\n", false))
			{
				long offset = stream.Position;

				while (offset < streamLength)
				{
					int length = stream.ReadInt32BE();
					if (length < 0)
						break;

					yield return new PngChunk(offset, length, (PngChunkType)stream.ReadInt32BE());

					offset += 12 + length; // Length, type and CRC take 12 bytes besides the data.
					stream.Position = offset;
				}
			}

			stream.Position = previousPosition;
		}
	}
}
