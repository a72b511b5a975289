internal sealed partial class FrameRenderer : FrameRendererBase, ContentOperator {
	private sealed partial class PageObjectPass<TPixel> : ContentPassBase<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
		/// <summary>
		/// Content pass that, before drawing, binds the renderer's context and writes the
		/// renderer's current drawing state into its content as commands; ResetTarget unbinds that
		/// context before the base reset runs.
		/// </summary>
		public PageObjectPass(ImageCache cache, FrameRenderer renderer, ImageFrame<TPixel> source, ProcessingOptions options) : base(cache, renderer, source, options) {
			this.renderer = renderer;
		}
		protected override void ApplyPendingState() {
			DrawingState state = renderer.GetState();
			SetContext(renderer.Context);
			PageContentExtensions.WriteCommands(GetContent(), in renderer.Options, state);
		}
		protected override void ResetTarget() {
			SetContext(null);
			base.ResetTarget();
		}
	}
}
