/*
 * Wires JPEG (DCT) compression into the PDF filter model. The filter class reports its type,
 * writes the ColorTransform decode parameter and supports read mode only. DctDecoder runs a
 * JpegDecoder over the input. Each band of pixels it returns is converted in place to RGB when the
 * frame is YCbCr or YCCK, then written to the output. DctEncoder passes the input to an
 * ImageEncoder as lazily read bands of eight rows, each row sized from the image width and colour
 * space.
 */
namespace GemBox.Pdf.Filters
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using GemBox.Pdf.Content;
	using GemBox.Pdf.Content.Colors;
	using GemBox.Pdf.Objects;
	
	/// <summary>
	/// Represents the DCT (discrete cosine transform) Decode filter (JPEG compression).
	/// </summary>
	public sealed partial class PdfDCTDecodeFilter : PdfFilter
	{
		internal PdfDCTDecodeFilter(PdfFilterCollection filters, int index)
			: base(filters, index) {}
		
		/// <summary>
		/// Gets the value indicating what type of the filter it is.
		/// </summary>
		/// <inheritdoc cref="DocInfo.filter_decode" />
		/// <inheritdoc cref="DocInfo.filter_encode" />
		/// <value>
		/// The value that indicates type of the filter.
		/// </value>
		public override PdfFilterType FilterType
		{
			get { return PdfFilterType.DCTDecode; }
		}
		
		#region DCTDecodeParams
		
		/// <summary>
		/// Describes the optional numeric ColorTransform entry of the decode parameters dictionary.
		/// Its key text is resolved from the resource table.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor ColorTransformEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898148209), PdfObjectType2.Number, 43, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
		
		/// <summary>
		/// Sets the value indicating whether a color transformation is applied.
		/// </summary>
		public bool? ColorTransform { set { LoadDictionary().SetEntry(ColorTransformEntry, value.HasValue ? (value.Value ? PdfInteger.One : PdfInteger.Zero) : null); } }
		
		#endregion
		
		internal override bool SupportsDataMode(PdfStreamDataMode dataMode)
		{
			return dataMode == PdfStreamDataMode.Read;
		}
		
		private sealed class DctDecoder : PdfFilter.IDecoder
		{
			private readonly bool? colorTransform;
			public DctDecoder(bool? colorTransform)
			{
				this.colorTransform = colorTransform;
			}
			
			///  <inheritdoc />
			public void Decode(Stream inputStream, Stream outputStream)
			{
				var cache = ImageCache.GetDefault();
				var options = new JpegDecodeOptions();
				// Each stream is wrapped only when it is not already of the wrapper type, so a
				// caller-supplied PooledReadStream or BufferedStream is reused rather than
				// stacked.
				var readStream = inputStream as PooledReadStream ?? new PooledReadStream(cache, inputStream);
				var writeStream = outputStream as BufferedStream ?? new BufferedStream(outputStream);
				
				try
				{
					using (var decoder = new JpegDecoder(cache, options))
					{
						// The decoder calls DecodeBuffer once per decoded band, and each band is
						// converted and written before the next arrives.
						decoder.Decode(readStream, DecodeBuffer, CancellationToken.None);
						
						void DecodeBuffer(Span<byte> buffer, int bufferLineIndex)
						{
							WriteBuffer(writeStream, buffer, decoder);
						}
					}
				}
				finally
				{
					// Only a PooledReadStream created here is disposed. The BufferedStream is
					// flushed, even if decoding throws, but not disposed. Its bytes therefore
					// reach outputStream (for example a DecodingStream's MemoryStream, which is
					// rewound and read right after Decode returns), and outputStream stays open.
					if (!ReferenceEquals(readStream, inputStream))
						readStream.Dispose();
					writeStream.Flush();
				}
			}
			
			private void WriteBuffer(Stream writeStream, Span<byte> buffer, JpegDecoder decoder)
			{
				// YCbCr and YCCK bands are rewritten in place. Grayscale, CMYK and RGB bands pass
				// through unchanged, and any other colour space throws.
				switch (decoder.GetColorSpace())
				{
					case JpegColorSpace.YCbCr:
						ConvertRgbFromYCbCr(buffer, decoder.GetFrame().GetPrecision());
						break;
					
					case JpegColorSpace.Ycck:
						ConvertRgbFromYcck(buffer, decoder.GetFrame().GetPrecision());
						break;
					
					case JpegColorSpace.Grayscale:
					case JpegColorSpace.Cmyk:
					case JpegColorSpace.RGB:
						break;
					
					default:
						throw new InvalidOperationException();
				}
				
				writeStream.Write(buffer);
			}
			
			#region Helper_Methods
			
			/// <summary>
			/// The outs may refer to the same bytes as line, so all three inputs are read into
			/// locals before any output is assigned. At 8 bits (offset 128, unit 1), Y=100, Cb=128,
			/// Cr=200 gives R=round(100+1.402*72)=201, G=round(100-0.7141363*72)=49 and B=100.
			/// </summary>
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			private void ConvertRgbFromYCbCr(Span<byte> line, float max, float colorOffset, float colorUnit, out byte dstR, out byte dstG, out byte dstB)
			{
				var yCoeff = line[0]; // Luminance - does not need color offset like CbCr channels.
				
				var cbCoeff = line[1] - colorOffset;
				var crCoeff = line[2] - colorOffset;
				
				var r = MathF.Round(yCoeff + (1.402f * crCoeff), MidpointRounding.AwayFromZero) * colorUnit;
				var g = MathF.Round(yCoeff - (0.3441363f * cbCoeff) - (0.7141363f * crCoeff), MidpointRounding.AwayFromZero) * colorUnit;
				var b = MathF.Round(yCoeff + (1.772f * cbCoeff), MidpointRounding.AwayFromZero) * colorUnit;
				
				// Clamping before the cast makes out-of-range results saturate at 0 or 255 instead
				// of wrapping.
				dstR = (byte)Math.Min(Math.Max(r, 0f), 255f);
				dstG = (byte)Math.Min(Math.Max(g, 0f), 255f);
				dstB = (byte)Math.Min(Math.Max(b, 0f), 255f);
			}
			
			private void ConvertRgbFromYCbCr(Span<byte> line, byte bitDepth)
			{
				var max = MathF.Pow(2, bitDepth) - 1; // 255.0f
				
				var colorOffset = MathF.Ceiling(max / 2.0f); // 128.0f
				var colorUnit = 255.0f / max; // 1.0f
				
				// Steps three bytes per pixel. A trailing partial pixel would make Slice throw.
				for (var bufferIndex = 0; bufferIndex < line.Length; bufferIndex += 3)
				{
					ConvertRgbFromYCbCr(
						line.Slice(bufferIndex, 3),
						max,
						colorOffset,
						colorUnit,
						out line[bufferIndex + 0], out line[bufferIndex + 1], out line[bufferIndex + 2]);
				}
			}
			
			/// <summary>
			/// Each pixel is four bytes. The first three go through the YCbCr formula and are then
			/// complemented (255 - value), while the fourth byte keeps its decoded value.
			/// </summary>
			private void ConvertRgbFromYcck(Span<byte> line, byte bitDepth)
			{
				var max = MathF.Pow(2, bitDepth) - 1; // 255.0f
				var colorOffset = MathF.Ceiling(max / 2.0f); // 128.0f
				var colorUnit = 255.0f / max; // 1.0f
				
				for (var bufferIndex = 0; bufferIndex < line.Length; bufferIndex += 4)
				{
					ConvertRgbFromYCbCr(
						line.Slice(bufferIndex, 3),
						max,
						colorOffset,
						colorUnit,
						out var scratchR, out var scratchG, out var scratchB);
					
					line[bufferIndex + 0] = (byte)(255 - scratchR);
					line[bufferIndex + 1] = (byte)(255 - scratchG);
					line[bufferIndex + 2] = (byte)(255 - scratchB);
				}
			}
			
			#endregion
		}
		
		private sealed class DctEncoder : PdfFilter.IEncoder
		{
			private readonly bool? colorTransform;
			private readonly int width, height;
			private readonly PdfColorSpace colorSpace;
			
			public DctEncoder(bool? colorTransform, int width, int height, PdfColorSpace colorSpace)
			{
				this.colorTransform = colorTransform;
				this.width = width;
				this.height = height;
				this.colorSpace = colorSpace;
			}
			
			public void Encode(Stream inputStream, Stream outputStream)
			{
				// A colour space with other than 1, 3 or 4 colorants returns without writing
				// anything.
				var colorantCount = colorSpace.ColorantCount;
				switch (colorantCount)
				{
					case 1:
					case 3:
					case 4:
						break;
					
					default:
						return;
				}
				
				ImageCache.GetDefault();
				
				var encoder = new ImageEncoder();
				
				// One colorant maps to Luminance, four to Cmyk, and three to Rgb.
				var colorType = colorSpace.ColorantCount == 1 ? JpegColorType.Luminance
				: colorSpace.ColorantCount == 4 ? JpegColorType.Cmyk
				                                : JpegColorType.Rgb;
				
				encoder.SetSecondOption(colorType);
				
				new JpegEncoderSettings(encoder);
				
				var tables = new HuffmanTableSet();
				TableWriter.Create(tables).Write(encoder.SecondOption());
				
				// Eight row buffers form one band. With width 100 and three colorants, each row
				// holds 300 bytes and a full band holds 2400.
				var data = new byte[8][];
				
				for (var line = 0; line < 8; line++)
					data[line] = new byte[width * colorantCount];
				
				// ReadLine is lazy, so input is read only while encoder.Encode enumerates the
				// bands.
				var buffer = ReadLine(inputStream, data);
				
				encoder.Encode(buffer, width, height, tables, outputStream);
			}
			
			/// <summary>
			/// Produces bands of up to 8 rows until the input ends. A short read ends the last band:
			/// the rows after the short one are set to null, and what was read is yielded. If the
			/// first row of a band reads nothing, that band is not yielded.
			/// </summary>
			private IEnumerable<byte[][]> ReadLine(Stream inputStream, byte[][] buffer)
			{
				// The same jagged array is yielded for every band and refilled afterwards, so a
				// band's rows are valid only until the enumerator advances.
				while (true)
				{
					for (var i = 0; i < buffer.Length; i++)
					{
						var line = buffer[i];
						// Each row takes a single Read call, and any count short of the row length
						// is treated as the end of input.
						var readCount = inputStream.Read(line, 0, line.Length);
						
						if (readCount != line.Length)
						{
							if (readCount <= 0 && i <= 0)
								yield break;
							
							for (var j = i + 1; j < buffer.Length; j++)
								buffer[j] = null;
							
							yield return buffer;
							yield break;
						}
					}
					
					yield return buffer;
				}
			}
		}
	}
}
