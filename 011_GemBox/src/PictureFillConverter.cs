/*
 * Adapts picture fill data to the generic picture conversion base. Pictures are gathered from
 * every slide object's drawings, keeping only Picture drawings whose image data is non-null. Each
 * converted result is built on a clone of the original fill, with new .bmp content, a rounded DPI
 * and a compression level chosen from that DPI. The base reads pictures through a new MemoryStream
 * over the bytes returned by GetContent().ToArray().
 */
using GemBox.DrawingML;
using GemBox.Presentation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Implements <see cref="PictureConverterBase{PictureFillFormatData}"/> for <see cref="PictureFillFormatData"/>.
/// </summary>
internal sealed class PictureFillConverter : PictureConverterBase<PictureFillFormatData> {

	public PictureFillConverter(PresentationDocument A, double B) : this(GetPictures(A), B) {
	}

	public PictureFillConverter(IEnumerable<Picture> A, double B) : this(new PictureFillConverter2(A.Cast<IContentBox>()), B, null) {
	}

	public PictureFillConverter(ConverterBase<PictureFillFormatData> A, double B, ExporterRegistry C = null) : base(A, B, C ?? ExporterRegistry.Default) {
	}

	private static IEnumerable<Picture> GetPictures(PresentationDocument A) {
		return A.GetAllSlideObjects().SelectMany((Func<SlideObject, IEnumerable<Picture>>)delegate (SlideObject B) {
			return B.Content.Drawings.All().Where(delegate (Drawing C) {
				return C.DrawingType == DrawingType.Picture && ((Picture)C).ImageData != null;
			}).Cast<Picture>();
		});
	}

	protected override PictureFillFormatData ApplyPicture(PictureFillFormatData A, Stream B, double C) {
		// Changes go to the result of A.Clone(), not to A itself.
		PictureFillFormatData A2 = (PictureFillFormatData)A.Clone();

		A2.Dpi = (int?)Math.Round(C);
		A2.PictureContent = new PictureContent(new Content(".bmp", B), GetCompressionType(C));

		return A2;
	}

	protected override Stream GetPictureStream(PictureFillFormatData A) {
		return new MemoryStream(A.PictureContent.GetContent().ToArray());
	}

	/// <summary>
	/// Thresholds are strict. Exactly 220 DPI gives Print, 150 gives Screen and 96 gives Email;
	/// only values above 220 give HighQualityPrint.
	/// </summary>
	private static PictureCompressionType GetCompressionType(double A) {
		if (A > 220d)
			return PictureCompressionType.HighQualityPrint;

		if (A > 150d)
			return PictureCompressionType.Print;

		if (A > 96d)
			return PictureCompressionType.Screen;

		return PictureCompressionType.Email;
	}
}
