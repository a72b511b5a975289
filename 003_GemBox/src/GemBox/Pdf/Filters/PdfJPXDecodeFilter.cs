using System;
using System.Buffers;
using System.IO;

using GemBox.IO;
using GemBox.Pdf.Objects;

using jp = External.Jpeg2000;

namespace GemBox.Pdf.Filters
{
	// Represents an JPX filter that can be used to decode images represent in JPEG 2000 format.
	internal sealed class PdfJPXDecodeFilter : PdfFilter
	{
		// PDF 32000-1:2008, 7.4.9 JPXDecode Filter

		#region PdfFilter Members

		public override PdfFilterType FilterType => PdfFilterType.JPXDecode;

		#endregion

		#region Constructors

		internal PdfJPXDecodeFilter(PdfFilterCollection parent, int index) : base(parent, index)
		{
		}

		#endregion

		#region Methods

		internal override Stream Open(PdfStreamDataMode mode, Stream baseStream, PdfStream parentStream)
		{
			switch (mode) // Supported modes.
			{
				// Open read filter stream.
				case PdfStreamDataMode.Read: return new ReadOnlyStream(baseStream.AsSeekable(), new Decoder());

				// Open write filter stream.
				case PdfStreamDataMode.Write: throw CreateOpenNotSupportedException(mode);

				default: return null; // Unsupported modes.
			}
		}

		internal override bool CanOpen(PdfStreamDataMode mode)
		{
			return mode == PdfStreamDataMode.Read;
		}

		#endregion

		#region Nested Classes

		private sealed class Decoder : IDecoder
		{
			public Decoder()
			{
			}

			public void Decode(Stream inputStream, Stream outputStream)
			{
				var outputBufferSegment = default(ArraySegment<byte>);

				var arrayPool = ArrayPool<byte>.Shared;
				try
				{
					outputBufferSegment = PdfJPXDecodeFilter.Decode(inputStream, arrayPool);
					outputStream.Write(outputBufferSegment.Array, outputBufferSegment.Offset, outputBufferSegment.Count);
				}
				finally
				{
					// Return the array only if it was rented.
					if (outputBufferSegment.Array != null)
						arrayPool.Return(outputBufferSegment.Array);
				}
			}
		}

		internal static ArraySegment<byte> Decode(Stream stream, ArrayPool<byte> arrayPool)
		{
			// Load the image.
			var image = jp.J2kImage.FromStream(stream, null);

			// Number of channels.
			int channels = image.NumberOfComponents;

			int[] data = image.Data;
			double[] byteScaling = image.ByteScaling;

			// The decoded sample data must cover every channel of every pixel location.
			long totalSamples = (long)channels * image.Width * image.Height;
			if (channels < 0 || image.Width < 0 || image.Height < 0 ||
				data == null || totalSamples > data.Length ||
				byteScaling == null || byteScaling.Length < channels)
			{
				throw new InvalidDataException("The JPEG 2000 image data does not match its dimensions and number of components.");
			}

			// The checks above bound the product by the data length, so it fits in int.
			int imageSize = image.Width * image.Height;

			int bufferSize = (int)totalSamples;

			// Create a buffer for byte data.
			var buffer = arrayPool != null ? arrayPool.Rent(bufferSize) : new byte[bufferSize];

			// Image decoding is based on number of samples/channels in the image.
			// Component order is reversed for 3 and 4 channel images.
			switch (channels)
			{
				case 1:
					{
						double byteScale0 = byteScaling[0];

						// Loop through all the pixel locations.
						for (int i = 0; i < imageSize; i++)
						{
							// Each sample is scaled to the byte range and rounded to the nearest
							// integer; for example, a scale of 255/4095 maps 4095 to 255.
							buffer[i] = (byte)((byteScale0 * data[i]) + 0.5);
						}
						break;
					}
				case 3:
					{
						double byteScale0 = byteScaling[2];
						double byteScale1 = byteScaling[1];
						double byteScale2 = byteScaling[0];

						// Loop through all the pixel locations.
						for (int i = 0, j = 0; i < imageSize; i++, j = 3 * i)
						{
							buffer[j] = (byte)((byteScale0 * data[j + 2]) + 0.5);
							buffer[j + 1] = (byte)((byteScale1 * data[j + 1]) + 0.5);
							buffer[j + 2] = (byte)((byteScale2 * data[j]) + 0.5);
						}
						break;
					}
				case 4:
					{
						double byteScale0 = byteScaling[3];
						double byteScale1 = byteScaling[2];
						double byteScale2 = byteScaling[1];
						double byteScale3 = byteScaling[0];

						// Loop through all the pixel locations.
						for (int i = 0, j = 0; i < imageSize; i++, j = 4 * i)
						{
							buffer[j] = (byte)((byteScale0 * data[j + 3]) + 0.5);
							buffer[j + 1] = (byte)((byteScale1 * data[j + 2]) + 0.5);
							buffer[j + 2] = (byte)((byteScale2 * data[j + 1]) + 0.5);
							buffer[j + 3] = (byte)((byteScale3 * data[j]) + 0.5);
						}
						break;
					}
				default:
					{
						// Loop through all the pixel locations.
						for (int i = 0, j = 0; i < imageSize; i++)
						{
							for (int k = 0; k < channels; k++, j++)
								buffer[j] = (byte)((byteScaling[k] * data[j]) + 0.5);
						}
						break;
					}
			}

			return new ArraySegment<byte>(buffer, 0, bufferSize);
		}

		#endregion
	}
}
