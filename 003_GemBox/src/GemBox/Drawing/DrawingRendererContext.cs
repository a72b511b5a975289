/*
 * Holds per-render settings and a bitmap cache fixed at construction, plus mutable page and line
 * counters, and leaves to derived classes the creation of a drawing context for a target surface.
 */
namespace GemBox.Drawing {

	internal abstract class DrawingRendererContext {

		public abstract DrawingContext CreateDrawingContext(object targetSurface);

		public GemBox.Drawing.Imaging.BitmapCache BitmapCache { get; }

		public bool RenderContentOnly { get; }

		public bool RenderDefaultBackground { get; }

		public bool IsDrawingCentered { get; }

		internal int PageNumber { get; set; }

		/// <summary>
		/// Line numbering starts at 1 while PageNumber starts at 0.
		/// </summary>
		internal int LineNumber { get; set; } = 1;


		protected DrawingRendererContext(GemBox.Drawing.Imaging.BitmapCache bitmapCache, bool renderContentOnly, bool renderDefaultBackground, bool isDrawingCentered) {
			this.BitmapCache = bitmapCache;
			this.RenderContentOnly = renderContentOnly;
			this.RenderDefaultBackground = renderDefaultBackground;
			this.IsDrawingCentered = isDrawingCentered;
		}
	}
}
