internal sealed partial class SelectionOverlay<T> : OverlayBase<T> where T : unmanaged, IPixelFormat<T>
{
	/// <summary>
	/// Runs once per closed generic type, so each pixel format T gets its own copy of these colors.
	/// </summary>
	static SelectionOverlay()
	{
		arrDownColor = ColorFactory.FromArgb(255, 153, 102, 128);

		arrDownStyle = ColorFactory.FromRgb(102, 34, 0);
	}

	public SelectionOverlay(IRenderContext document, ISourceModel value, IResolver<T> defaultStyle, Bindings culture)
		: base(document, value, defaultStyle, culture)
	{
		popup = value;
	}

	protected override void RenderOverlays()
	{
		DrawDispatcher.Draw(new BorderShape(popup.GetShape(), arrDownStyle), border, popupContents, GetTransform());
		// Uses the same popup shape as the border; thickness is a quarter of the content width,
		// e.g. 40 gives 10.
		DrawDispatcher.Draw(new FillShape(popup.GetShape(), arrDownColor, (Thickness)(popupContents.GetWidth() / 4f)), border, popupContents, GetTransform());

		base.RenderOverlays();
	}
}
