/*
 * Image source backed by an SVG document that is either given up front or drawn later through a
 * single drawing context. A given document is registered as a referenced element at once.
 * Otherwise CreateDrawingContext opens a new document sized from size, and closing that context
 * ends the element and stores the document. Only size and a fixed resolution of 72 are served; the
 * data key, codec and stream all throw.
 */
using System;

namespace GemBox.Spreadsheet
{
	internal sealed class SvgDocumentRenderer : ImageSource
	{
		private readonly ImageSize size;
		private readonly External.Svg.SvgDrawingRendererContext context;
		private External.Svg.SvgDocument? document;

		public SvgDocumentRenderer(ImageSize size, External.Svg.SvgDrawingRendererContext context) {
			this.size = size;
			this.context = context;
		}

		public SvgDocumentRenderer(ImageSize size, External.Svg.SvgDrawingRendererContext context, External.Svg.SvgDocument document) : this(size, context) {
			Document = document;
			context.InitializeReferencedElement(document, context.GetNextSvgDocumentId());
		}

		public External.Svg.SvgDocument? Document {
			get => document;
			private set => document = value;
		}

		/// <summary>
		/// Throws once a document exists, so a renderer built with a document, or one whose context
		/// has already closed, cannot be drawn again.
		/// </summary>
		public DrawingContext2 CreateDrawingContext() {
			if (Document != null)
				throw new InvalidOperationException();

			return new ReferencedDrawingContext(this);
		}

		object ImageSource.DataKey => throw new NotSupportedException();

		ImageCodec ImageSource.GetCodec() {
			throw new NotSupportedException();
		}

		System.IO.Stream ImageSource.OpenStream() {
			throw new NotSupportedException();
		}

		double ImageSource.GetWidth() {
			return size.GetWidth();
		}

		double ImageSource.GetHeight() {
			return size.GetHeight();
		}

		double ImageSource.GetResolution() {
			return 72d;
		}

		private sealed class ReferencedDrawingContext : External.Svg.SvgDrawingContext
		{
			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			private readonly SvgDocumentRenderer owner;

			public ReferencedDrawingContext(SvgDocumentRenderer owner) :
				base(new External.Svg.SvgDocument() { Width = (float)owner.size.GetWidth(), Height = (float)owner.size.GetHeight() }, owner.context) {
				this.owner = owner;

				rendererContext.BeginReferencedElement(targetSurface, rendererContext.GetNextSvgDocumentId());
			}

			/// <summary>
			/// base.Close runs first, so drawing is finished before the referenced element is ended
			/// and stored as Document.
			/// </summary>
			public override void Close() {
				base.Close();

				rendererContext.EndReferencedElement(targetSurface);
				owner.Document = targetSurface;
			}
		}
	}
}
