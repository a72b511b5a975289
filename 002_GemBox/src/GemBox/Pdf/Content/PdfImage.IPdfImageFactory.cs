/*
 * Lets an image decoder fill this image through callbacks. The decoder sets size, color space,
 * bits per component, intent, masks, decode ranges and metadata in the image dictionary. It then
 * opens a write stream that takes already-encoded data after the matching filter is added. The
 * mask initializers create child images, attach them and return them, so the same callbacks can
 * fill each mask. Size must be set before any mask is initialized, because each mask copies Width
 * and Height.
 */
using System.IO;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Services.Mathematics;

namespace GemBox.Pdf.Content {
	public sealed partial class PdfImage {
		void IPdfImageFactory.Size(int width, int height) {
			SetWidth(width);
			SetHeight(height);
		}

		void IPdfImageFactory.ColorSpace(PdfResourceName resourceName, ColorSpaceValue[] values, byte[] data, bool isIndexed) {
			ColorSpace = PdfColorSpace.FromValues(resourceName, values, data, isIndexed);
		}

		void IPdfImageFactory.BitsPerComponent(int value) {
			SetBitsPerComponent(value);
		}

		void IPdfImageFactory.Intent(ImageRenderingIntent intent) {
			Intent(RenderingIntentConverter.ToRenderingIntent(intent));
		}

		/// <summary>
		/// Each value is written twice as a min/max pair with min equal to max, so [5, 200] becomes
		/// [5 5 200 200]; ColorKeyMask later reads these pairs back.
		/// </summary>
		void IPdfImageFactory.ColorKeyMaskingInitialize(int[] value) {
			// ReSharper disable once RedundantNameQualifier
			var array = Objects.PdfArray.Create(value.Length * 2);
			// ReSharper disable once ForCanBeConvertedToForeach
			for (var i = 0; i < value.Length; i++) {
				// ReSharper disable once RedundantNameQualifier
				var item = Objects.PdfInteger.Create(value[i]);
				array.Add(item);
				array.Add(item);
			}

			// This uses the same Mask entry that ExplicitMask writes, so a color key mask and an
			// explicit mask replace each other.
			Mask(array);
		}

		IPdfImageFactory IPdfImageFactory.ExplicitMaskInitialize() {
			var output = Create();
			output.SetWidth(Width);
			output.SetHeight(Height);
			// The child becomes a stencil mask sized like its parent.
			output.SetImageMask(true);
			ExplicitMask = output;

			return output;
		}

		IPdfImageFactory IPdfImageFactory.SoftMaskInitialize(int bitsPerComponent) {
			var output = Create();
			output.SetWidth(Width);
			output.SetHeight(Height);
			output.ColorSpace = PdfColorSpace.DeviceGray;
			// SetBitsPerComponent throws for any value other than 1, 2, 4, 8 or 16.
			output.SetBitsPerComponent(bitsPerComponent);
			SoftMask = output;

			return output;
		}

		void IPdfImageFactory.SoftMaskSetNotParticipatingInTransparencyGroup() {
			// ReSharper disable once RedundantNameQualifier
			var array = Objects.PdfArray.Create(3);
			// ReSharper disable once RedundantNameQualifier
			array.Add(Objects.PdfInteger.Zero);
			// ReSharper disable once RedundantNameQualifier
			array.Add(Objects.PdfInteger.Zero);
			// ReSharper disable once RedundantNameQualifier
			array.Add(Objects.PdfInteger.Zero);
			MetadataArray(array);
		}

		void IPdfImageFactory.Decode(DecodeRange[] decodeRanges) {
			// ReSharper disable once RedundantNameQualifier
			var array = Objects.PdfArray.Create(decodeRanges.Length * 2);
			// Ranges are flattened in order, so (0,1),(1,0) becomes [0 1 1 0].
			for (var i = 0; i < decodeRanges.Length; i++) {
				var decodeRange = decodeRanges[i];
				array.Add(Objects.PdfNumber.Create(decodeRange.Minimum));
				array.Add(Objects.PdfNumber.Create(decodeRange.Maximum));
			}

			Decode(array);
		}

		void IPdfImageFactory.TransferSizeAndDpi(double imageWidth, double imageHeight) {
			// The Size setter stores null when either side is zero, so Size then falls back to the
			// pixel width and height.
			Size = new PdfSize(imageWidth, imageHeight);
		}

		void IPdfImageFactory.Metadata(byte[] metadata) {
			Metadata.SetBytes(metadata);
		}

		Stream IPdfImageFactory.FlatEncodedImageData(int predictor, int columns, int colors, int bitsPerComponent) {
			var stream = BasicObjectInternal.GetPdfStream();
			var filter = (PdfFlateDecodeFilter) stream.Filters.AddFilter(PdfFilterType.FlateDecode);
			// The predictor parameters are set only when a predictor above 1 is given; otherwise
			// the filter keeps its defaults.
			if (predictor > 1) {
				filter.Predictor = predictor;
				filter.Columns = columns;
				filter.Colors = colors;
				filter.BitsPerComponent = bitsPerComponent;
			}

			// The data is opened in encoded state, so the caller writes bytes already compressed
			// for the filter added above.
			return stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Encoded, PdfStreamDataOptions.Default);
		}

		Stream IPdfImageFactory.JpegEncodedImageData(bool? transform) {
			var stream = BasicObjectInternal.GetPdfStream();
			var filter = (PdfDCTDecodeFilter) stream.Filters.AddFilter(PdfFilterType.DCTDecode);
			// A null transform leaves ColorTransform unset on the filter.
			if (transform.HasValue) {
				filter.ColorTransform = transform;
			}

			return stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Encoded, PdfStreamDataOptions.Default);
		}

		Stream IPdfImageFactory.Jpeg2000EncodedImageData() {
			var stream = BasicObjectInternal.GetPdfStream();
			stream.Filters.AddFilter(PdfFilterType.JPXDecode);
			return stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Encoded, PdfStreamDataOptions.Default);
		}

		Stream IPdfImageFactory.CcittEncodedImageData(int K, bool endOfLine, bool encodedByteAlign, int columns, int rows, bool endOfBlock, bool blackIs1, int damagedRowsBeforeError) {
			var stream = BasicObjectInternal.GetPdfStream();
			var filter = (PdfCCITTFaxDecodeFilter)stream.Filters.AddFilter(PdfFilterType.CCITTFaxDecode);
			filter.K = K;
			filter.EndOfLine = endOfLine;
			filter.EncodedByteAlign = encodedByteAlign;
			filter.Columns = columns;
			filter.Rows = rows;
			filter.EndOfBlock = endOfBlock;
			filter.BlackIs1 = blackIs1;
			filter.DamagedRowsBeforeError = damagedRowsBeforeError;
			return stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Encoded, PdfStreamDataOptions.Default);
		}

		/// <summary>
		/// This clears the stream and then runs InitializeDictionary again, which sets Subtype back
		/// to Image.
		/// </summary>
		void IPdfImageFactory.EncodedImageDataCompleted() {
			BasicObjectInternal.GetPdfStream().Clear();

			InitializeDictionary();
		}
	}
}
