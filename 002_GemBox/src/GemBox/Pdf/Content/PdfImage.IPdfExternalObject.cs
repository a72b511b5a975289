/*
 * Gives the image its behavior as a drawable external object. Read-only state and full loading are
 * handled by the underlying PDF stream. Cloning copies that stream and keeps the cached point
 * size. Drawing passes the image to the owning content group with its matrix scaled to the image
 * size. It also builds XMP metadata from source and creator strings, and tests whether the image
 * is a one-bit stencil mask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Services.Mathematics;

namespace GemBox.Pdf.Content {
	public sealed partial class PdfImage {
		internal override bool IsReadOnly {
			get => BasicObjectInternal.GetPdfStream().IsReadOnly;
		}

		internal override void EnsureExternalObject() {
			BasicObjectInternal.GetPdfStream().ReadAll();
		}

		/// <inheritdoc />
		public PdfImage Clone() {
			var stream = BasicObjectInternal.GetPdfStream();
			var clonedStream = stream.Clone(true);

			// Only an image held as an indirect object gets a new indirect object for its copy,
			// registered with the document when there is one.
			if (stream.HasIndirectObject()) {
				var indirectObject = PdfIndirectObject.Create(clonedStream);
				Document?.BasicObjectInternal.Register(indirectObject);
			}

			return new PdfImage(clonedStream.Dictionary) { size = size };
		}

		private protected override PdfSize ContentSize => Size;

		private protected override void AdjustMatrix(ref PdfMatrix matrix) {
			var size = Size;
			// Images are drawn into a unit square, so scaling by the point size, for example
			// 200×100, gives the placed area.
			matrix.Scale(size.Width, size.Height, 0d, 0d);
		}

		private protected override void Draw(PdfContentGroup owner, in PdfMatrix matrix) {
			owner.DrawImage(this, matrix);
		}

		internal void ImageMetadata(string source, string imageCreator) {
			var hasSource = !string.IsNullOrEmpty(source);
			var hasImageCreator = !string.IsNullOrEmpty(imageCreator);

			// When both strings are null or empty, nothing is written and any existing metadata
			// stays.
			if (hasSource || hasImageCreator) {
				var xml = new StringBuilder("<?xpacket begin=\"ï»¿\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>").AppendLine()
					.AppendLine("<x:xmpmeta xmlns:x=\"adobe:ns:meta/\">" + Environment.NewLine
						+ "<rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\">" + Environment.NewLine
						+ "<rdf:Description rdf:about=\"\" xmlns:tiff=\"http://ns.adobe.com/tiff/1.0/\">");
				// Escape turns XML special characters such as < and & into entities so that the
				// values cannot break the markup.
				if (hasSource)
					xml.Append("<tiff:Model>").Append(SecurityElement.Escape(source)).AppendLine("</tiff:Model>");
				if (hasImageCreator)
					xml.Append("<tiff:Artist>").Append(SecurityElement.Escape(imageCreator)).AppendLine("</tiff:Artist>");
				xml.AppendLine("</rdf:Description>" + Environment.NewLine + "</rdf:RDF>")
					.AppendLine("</x:xmpmeta>");
				Metadata.Value = xml.ToString();
			}
		}

		internal bool IsMask() {
			// A missing BitsPerComponent counts as 1.
			if (BitsPerComponent.GetValueOrDefault(1) != 1)
				return false;

			// A missing color space is treated as DeviceGray, which has one colorant.
			if (!ImageMask || (ColorSpace ?? PdfColorSpace.DeviceGray).ColorantCount != 1)
				return false;

			return true;
		}
	}
}
