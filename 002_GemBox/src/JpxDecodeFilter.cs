/*
 * Supplies a read-only PDF filter for JPXDecode data. For reading, CreateStream wraps a seekable
 * form of the source in a DecodingStream whose decoder calls DecodeImagePixels, writes the decoded
 * bytes to the output and returns the pooled buffer. DecodeImagePixels turns the decoder's samples
 * into one byte per component by scaling each sample with its component's decode factor and
 * rounding.
 */
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;

internal sealed class JpxDecodeFilter : PdfFilter {
	internal JpxDecodeFilter(PdfFilterCollection filters, int index) : base(filters, index) { }

	public override PdfFilterType FilterType {
		get {
			return PdfFilterType.JPXDecode;
		}
	}

	/// <summary>
	/// Read gives a decoding stream, Write throws the mode exception, and any other mode returns
	/// null.
	/// </summary>
	internal override System.IO.Stream CreateStream(PdfStreamDataMode streamDataMode, System.IO.Stream stream, PdfStream pdfStream) {
		switch (streamDataMode) {
			case PdfStreamDataMode.Read:
				var svm = new JpxStreamWriter();
				return new DecodingStream(StreamExtensions3.MakeSeekable(stream), svm);
			case PdfStreamDataMode.Write:
				throw CreateModeException(streamDataMode);
			default:
				return null;
		}
	}

	internal override bool SupportsDataMode(PdfStreamDataMode streamDataMode) {
		return streamDataMode == PdfStreamDataMode.Read;
	}

	internal static System.ArraySegment<byte> DecodeImagePixels(System.IO.Stream inputStream, System.Buffers.ArrayPool<byte> bufferPool) {
		byte[] dataArray;

		var size = 0;

		var jpeg2000Decoder = ImageDecoder2.Decode(inputStream, null);

		var numberOfColorComponents = jpeg2000Decoder.GetComponentCount();
		long width = jpeg2000Decoder.GetWidth();
		long height = jpeg2000Decoder.GetHeight();
		long componentCount = numberOfColorComponents;
		// Negative dimensions or component counts are rejected with MessageError before any size
		// arithmetic runs.
		if (width < 0 || height < 0 || componentCount < 0) {
			throw new MessageError();
		}

		var pixelCount = width * height;
		// width*height is computed in long, so it cannot wrap. The division test keeps
		// componentCount*pixelCount within Array.MaxLength, which makes the later int casts exact.
		// Example: 1000x1000 with 3 components gives 3,000,000 bytes.
		if (pixelCount > System.Array.MaxLength || (componentCount != 0 && pixelCount > System.Array.MaxLength / componentCount)) {
			throw new MessageError();
		}

		size = (int)pixelCount;

		var totalArrayLength = (int)(componentCount * pixelCount);

		var indexedColor = jpeg2000Decoder.GetSamples();
		var colorSpaceDecodeArray = jpeg2000Decoder.GetDecodeScales();

		// Rent may return a longer array, so the returned segment's count, not the array length,
		// marks the valid bytes.
		dataArray = bufferPool != null ? bufferPool.Rent(totalArrayLength) : new byte[totalArrayLength];

		int i;
		switch (numberOfColorComponents) {
			// Three components are reversed within each pixel, each with its own factor. Example:
			// samples 10,20,30 with all factors 1 become bytes 30,20,10. Adding 0.5 before the
			// byte cast rounds non-negative results to nearest, so 0.5*255 = 127.5 becomes 128.
			case 3:
				double b = colorSpaceDecodeArray[2];
				double g = colorSpaceDecodeArray[1];
				double r = colorSpaceDecodeArray[0];

				var colorIndex = 0;
				for (i = 0; i < size; i++) {
					dataArray[colorIndex] = (byte)(b * indexedColor[colorIndex + 2] + 0.5);
					dataArray[colorIndex + 1] = (byte)(g * indexedColor[colorIndex + 1] + 0.5);
					dataArray[colorIndex + 2] = (byte)(r * indexedColor[colorIndex] + 0.5);

					colorIndex += 3;
				}

				break;
			// Four components are reversed the same way: output bytes 0 to 3 take samples 3, 2, 1
			// and 0 with their matching factors.
			case 4:
				b = colorSpaceDecodeArray[3];
				g = colorSpaceDecodeArray[2];
				r = colorSpaceDecodeArray[1];
				double c = colorSpaceDecodeArray[0];

				colorIndex = 0;
				for (i = 0; i < size; i++) {
					dataArray[colorIndex] = (byte)(b * indexedColor[colorIndex + 3] + 0.5);
					dataArray[colorIndex + 1] = (byte)(g * indexedColor[colorIndex + 2] + 0.5);
					dataArray[colorIndex + 2] = (byte)(r * indexedColor[colorIndex + 1] + 0.5);
					dataArray[colorIndex + 3] = (byte)(c * indexedColor[colorIndex] + 0.5);

					colorIndex += 4;
				}

				break;
			// A single component maps sample i straight to byte i.
			case 1:
				b = colorSpaceDecodeArray[0];

				for (i = 0; i < size; i++) {
					dataArray[i] = (byte)(b * indexedColor[i] + 0.5);
				}

				break;
			// Any other count, such as 2 or 5, keeps sample order. Zero components writes nothing
			// and yields an empty segment.
			default:
				var destPos = 0;
				for (i = 0; i < size; i++) {
					for (var j = 0; j < numberOfColorComponents; j++) {
						dataArray[destPos] = (byte)(colorSpaceDecodeArray[j] * indexedColor[destPos] + 0.5);

						destPos++;
					}
				}

				break;
		}

		return new System.ArraySegment<byte>(dataArray, 0, totalArrayLength);
	}

	private sealed class JpxStreamWriter : PdfFilter.IDecoder {

		public JpxStreamWriter() : base() { }

		public void Decode(System.IO.Stream inputStream, System.IO.Stream outputStream) {
			System.ArraySegment<byte> dataArray = default;

			var bufferPool = System.Buffers.ArrayPool<byte>.Shared;
			// If decoding throws, dataArray stays default and its null Array skips the Return. A
			// failed write still returns the rented buffer in finally.
			try {
				dataArray = JpxDecodeFilter.DecodeImagePixels(inputStream, bufferPool);
				outputStream.Write(dataArray);
			} finally {
				if (dataArray.Array != null) {
					bufferPool.Return(dataArray.Array);
				}
			}
		}
	}
}
