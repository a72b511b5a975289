internal sealed partial class TextShowOperation : ContentOperator
{
	/// <summary>
	/// A visitor that receives a foreground frame of any pixel type and builds a renderer that
	/// blends the text onto this frame.
	/// </summary>
	private sealed class RenderPass<TPixel> : Handler where TPixel : unmanaged, IPixel<TPixel>
	{
		private readonly ImageCache cache;
		private readonly TextShowOperation operation;
		private readonly ImageFrame<TPixel> frame;
		private readonly ProcessingOptions options;

		public RenderPass(ImageCache cache, TextShowOperation operation, ImageFrame<TPixel> frame, ProcessingOptions options)
		{
			this.cache = cache;
			this.operation = operation;
			this.frame = frame;
			this.options = options;
		}

		/// <summary>
		/// Output stays null until Visit has been called.
		/// </summary>
		public FrameRenderer2<TPixel> Output { get; private set; }

		public void Visit<TPixelFg>(ImageFrame<TPixelFg> foreground) where TPixelFg : unmanaged, IPixel<TPixelFg>
		{
			// The operation's layout, fonts, texture source, scale and overlay flag are read when
			// Visit runs.
			Output = new TwoSourceBlend<TPixel, TPixelFg>(cache, foreground, frame, options, operation.GetLayoutInfo(), operation.GetFontSet(), operation.GetTextureSource(), operation.GetScale(), operation.Overlay);
		}
	}
}
