internal sealed partial class DrawingContext : ImageFilter {

	readonly Canvas3 surface;
	readonly LineStyle options;
	readonly Brush3 overlay;
	readonly fpa palette;
	readonly juo layout;
	readonly float scale;

	/// <summary>
	/// All six values are fixed at construction; overlay is optional and stays null when omitted.
	/// </summary>
	public DrawingContext(Canvas3 surface, LineStyle options, fpa palette, juo layout, float scale, Brush3 overlay = null) {
		this.surface = surface;
		this.options = options;
		this.palette = palette;
		this.layout = layout;
		this.scale = scale;
		this.overlay = overlay;
	}

	public Canvas3 Surface => surface;

	public LineStyle GetOptions() => options;

	public Brush3 Overlay => overlay;

	public fpa GetPalette() => palette;

	public juo GetLayout() => layout;

	public float GetScale() => scale;

	/// <summary>
	/// Creates a kdn visitor over this context, the image and the settings, then runs afwc on
	/// Surface with that visitor. It returns the visitor's czde, so that value is read only after
	/// afwc returns.
	/// </summary>
	public FrameProcessor<TPixelBg> Render<TPixelBg>(ExecutionSettings settings, Image<TPixelBg> image, Context context) where TPixelBg : unmanaged, IPixel<TPixelBg> {
		var visitor = new kdn<TPixelBg>(settings, this, image, context);
		DocumentExtensions.afwc(Surface, visitor);
		return visitor.czde;
	}
}
