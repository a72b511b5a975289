internal sealed partial class OutlineRenderer<T> : RenderElement<T> where T : unmanaged, IScalar<T>
{
	public OutlineRenderer(RenderContext context, PaintSource source, ElementHost<T> host, LayoutContext layout) : base(context, source, host, layout)
	{
		// Kept so DrawContent can fetch the geometry on each draw.
		this.paintSource = source;
	}

	/// <summary>
	/// Runs once per closed type T, so each T gets its own copy of both colors.
	/// </summary>
	static OutlineRenderer()
	{
		outlineColor = ColorFactory.FromArgb(255, 153, 102, 128);
		fillColor = ColorFactory.FromRgb(102, 34, 0);
	}

	protected override void DrawContent()
	{
		// The fill goes first so the outline drawn next covers its edges.
		Painter.Draw(new SolidBrush(this.paintSource.GetGeometry(), fillColor), this.Transform, this.Bounds, this.GetClip());
		// Pen width is a quarter of the bounds width, e.g. width 80 gives 20.
		Painter.Draw(new LinePen(this.paintSource.GetGeometry(), outlineColor, (Dimension)(this.Bounds.GetWidth() / 4f)), this.Transform, this.Bounds, this.GetClip());
		// Base content is drawn last, on top of the fill and outline.
		base.DrawContent();
	}
}
