/*
 * Defines the abstract drawing surface that renderers draw shapes, glyph runs, images, clips,
 * hyperlinks and bookmarks onto, plus shared text helpers built on its own members.
 * DrawTextDecorations turns font metrics into filled rectangles through DrawRectangle, while
 * MeasureString and MeasureOrigin compute text size and baseline origin from glyph advance widths.
 * CreateNull wraps a context in a nested implementation that discards drawing but keeps the
 * wrapped page and line numbers and still gets image sources from the wrapped context. Disposing a
 * context calls Close.
 */
using System;

using GemBox.Drawing.Imaging;
using GemBox.Drawing.Text;
using GemBox.Drawing.Text.Fonts;
using GemBox.Drawing.Text.Formatting;

namespace GemBox.Drawing {

	internal abstract class DrawingContext : IDisposable {

		// Constructors
		protected DrawingContext() {
		}

		// Properties
		public abstract int PageNumber { get; }

		public abstract int LineNumber { get; set; }

		// Methods

		public abstract void Close();

		public abstract void Clear(Color color);

		public abstract void DrawLine(Pen pen, Point point0, Point point1);

		public abstract void DrawRectangle(Color color, Pen pen, Rect rectangle);

		public abstract void DrawRoundedRectangle(Color color, Pen pen, Rect rectangle, Size radius);

		public abstract void DrawEllipse(Color color, Pen pen, Point center, Size radius);

		public abstract void DrawPolyline(Pen pen, Point[] points);

		public abstract void DrawPolygon(Color color, Pen pen, Point[] points, FillRule fillRule);

		public abstract void DrawPie(Color color, Pen pen, Rect rect, double startAngle, double sweepAngle);

		public abstract void DrawPath(Color color, Pen pen, Path path);

		public abstract void DrawGlyphRun(GlyphRun glyphRun, Point origin);

		/// <summary>
		/// Metric positions are scaled by font size and subtracted from the baseline Y, so a
		/// positive position lies above the baseline. With size 10, StrikethroughPosition 0.3 and
		/// thickness 0.05, the strikeout bar's top is at origin.Y - 3 and its height is 0.5.
		/// </summary>
		internal void DrawTextDecorations(bool underline, bool strikeout, bool doubleStrikeout, Point origin, double width, GlyphRunFont font, Color color) {

			CanonicalGlyphTypeface canonicalGlyphTypeface = font.Face.Typeface;

			if (underline) {

				this.DrawRectangle(color, Pen.Empty, new Rect(origin.X, origin.Y - font.Size * canonicalGlyphTypeface.UnderlinePosition,
					width, font.Size * canonicalGlyphTypeface.UnderlineThickness));
			}

			// Single strikeout wins when both strikeout flags are set.
			if (strikeout) {

				this.DrawRectangle(color, Pen.Empty, new Rect(origin.X, origin.Y - font.Size * canonicalGlyphTypeface.StrikethroughPosition,
					width, font.Size * canonicalGlyphTypeface.StrikethroughThickness));

			} else if (doubleStrikeout) {

				// Two bars of one thickness each are drawn: one ends at the single strikeout
				// position and one starts one thickness below it, which leaves a gap of one
				// thickness between them.
				double doubleStrikeoutPos = font.Size * canonicalGlyphTypeface.StrikethroughPosition;
				double doubleStrikeoutThickness = font.Size * canonicalGlyphTypeface.StrikethroughThickness;

				this.DrawRectangle(color, Pen.Empty, new Rect(origin.X, origin.Y - doubleStrikeoutPos - doubleStrikeoutThickness,
					width, doubleStrikeoutThickness));

				this.DrawRectangle(color, Pen.Empty, new Rect(origin.X, origin.Y - doubleStrikeoutPos + doubleStrikeoutThickness,
					width, doubleStrikeoutThickness));
			}
		}


		public abstract void DrawImage(GemBox.Drawing.Imaging.IImageSource imageSource, Rect rectangle);

		/// <summary>
		/// The formatted text draws itself by calling back into this context.
		/// </summary>
		public virtual void DrawText(FormattedText formattedText, Point origin, double scale = 1) =>
			formattedText.Draw(this, origin, scale);

		/// <summary>
		/// Sums advance widths in font design units and scales them once at the end: with 2048
		/// units per em, a sum of 3072 and size 12, the width is 18. The height is the font's
		/// legacy line height, not measured from the text.
		/// </summary>
		internal Size MeasureString(string text, GlyphRunFont font) {

			ICharacterToGlyphProvider characterToGlyphProvider = font.Face.CharacterToGlyph;
			IGlyphMetricsProvider glyphMetricsProvider = font.Face.AdvanceWidths;

			int width = 0;

			for (int i = 0; i < text.Length;) {

				int step;
				// For a surrogate pair this returns the combined code point above 0xFFFF, so the
				// loop steps over both chars; an unpaired surrogate makes it throw
				// ArgumentException.
				int charCode = char.ConvertToUtf32(text, i);

				step = charCode <= 0xFFFF ? 1 : 2;

				characterToGlyphProvider.TryGet(charCode, out int glyphIndex);
				width += glyphMetricsProvider[glyphIndex];

				i += step;
			}

			return new Size(width * font.Size / font.Face.UnitsPerEm, font.HeightLegacy);
		}

		/// <summary>
		/// alignment.X is a fraction of the free width, where 0 keeps the left edge, 0.5 centers
		/// and 1 aligns right; for a width of 100, text of 40 and 0.5, x moves by 30. A negative
		/// width means the text has not been measured yet, so it is measured here and written back
		/// for the caller to reuse. A negative alignment.Y returns the rectangle's top as it is;
		/// otherwise the free height times alignment.Y is added, then the ascent, giving a baseline
		/// point.
		/// </summary>
		internal Point MeasureOrigin(string text, GlyphRunFont font, Rect rectangle, Point alignment, ref double width) {

			double x = rectangle.X, y = rectangle.Y;

			if (alignment.X != 0) {

				if (width < 0) {
					width = MeasureString(text, font).Width;
				}
				x += (rectangle.Width - width) * alignment.X;
			}

			if (alignment.Y >= 0) {

				if (alignment.Y != 0) {
					y += (rectangle.Height - font.HeightLegacy) * alignment.Y;
				}

				y += font.Ascent;
			}
			return new Point(x, y);
		}

		public abstract void Push();

		public abstract void Pop();

		public abstract void PrependTransform(Matrix value);

		public abstract void IntersectClip(Rect rectangle);

		public abstract void IntersectClip(Path path);


		public abstract void BeginHyperlink(string path, bool isFile, int pageNumber, string screenTip);

		public abstract void EndHyperlink(Rect rectangle);

		public abstract bool IsSignatureAnnotation(object? drawingSource);

		public abstract DrawingContext CreateSignatureDrawingContext(Rect rectangle);

		public abstract object? SignatureDetached { get; }

		public virtual bool IsNull { get => false; }

		public abstract bool CreateBookmarksUsingHeadings { get; }

		public abstract bool CreateBookmarksUsingBookmarks { get; }

		public abstract void AddBookmark(int level, string title);

		/// <summary>
		/// A context that is already null is returned as is, so wrappers never nest.
		/// </summary>
		public static DrawingContext CreateNull(DrawingContext drawingContext) =>
			drawingContext.IsNull ? drawingContext : new NullDrawingContext(drawingContext);

		public abstract GemBox.Drawing.Imaging.IImageSource GetImageSource(Size size);

		public abstract DrawingContext GetImageSourceDrawingContext(GemBox.Drawing.Imaging.IImageSource imageSource);

		public abstract void WriteComment(string comment);


		void IDisposable.Dispose() => Close();

		/// <summary>
		/// Page and line numbers are copied once at construction, so later changes on either
		/// context aren't seen by the other.
		/// </summary>
		private sealed class NullDrawingContext : DrawingContext {

			private readonly DrawingContext drawingContext;

			public NullDrawingContext(DrawingContext drawingContext) {

				this.drawingContext = drawingContext;
				this.PageNumber = drawingContext.PageNumber;
				this.LineNumber = drawingContext.LineNumber;
			}

			public override int PageNumber { get; }

			public override int LineNumber { get; set; }

			public override void Close() { }

			public override void Clear(Color color) { }

			public override void DrawLine(Pen pen, Point point0, Point point1) { }

			public override void DrawRectangle(Color color, Pen pen, Rect rectangle) { }

			public override void DrawRoundedRectangle(Color color, Pen pen, Rect rectangle, Size radius) { }

			public override void DrawEllipse(Color color, Pen pen, Point center, Size radius) { }

			public override void DrawPolyline(Pen pen, Point[] points) { }

			public override void DrawPolygon(Color color, Pen pen, Point[] points, FillRule fillRule) { }

			public override void DrawPie(Color color, Pen pen, Rect rect, double startAngle, double sweepAngle) { }

			public override void DrawPath(Color color, Pen pen, Path path) { }

			public override void DrawText(FormattedText formattedText, Point origin, double scale = 1) { }

			public override void DrawGlyphRun(GlyphRun glyphRun, Point origin) { }

			public override void DrawImage(GemBox.Drawing.Imaging.IImageSource imageSource, Rect rectangle) { }

			public override void Push() { }

			public override void Pop() { }

			public override void PrependTransform(Matrix value) { }

			public override void IntersectClip(Rect rectangle) { }

			public override void IntersectClip(Path path) { }

			public override void BeginHyperlink(string path, bool isFile, int pageNumber, string screenTip) { }

			public override void EndHyperlink(Rect rectangle) { }

			public override bool IsSignatureAnnotation(object? drawingSource) => false;

			public override DrawingContext CreateSignatureDrawingContext(Rect rectangle) => this;

			public override object? SignatureDetached { get => null; }

			public override bool CreateBookmarksUsingHeadings { get => false; }

			public override bool CreateBookmarksUsingBookmarks { get => false; }

			public override void AddBookmark(int level, string title) { }

			/// <summary>
			/// Image sources still come from the wrapped context, so callers get a real source
			/// while drawing is discarded.
			/// </summary>
			public override GemBox.Drawing.Imaging.IImageSource GetImageSource(Size size) =>
				this.drawingContext.GetImageSource(size);

			/// <summary>
			/// Returning this here and for signature contexts keeps nested drawing discarded as
			/// well.
			/// </summary>
			public override DrawingContext GetImageSourceDrawingContext(GemBox.Drawing.Imaging.IImageSource imageSource) => this;

			public override void WriteComment(string comment) { }

			public override bool IsNull { get => true; }
		}
	}
}
