/// <summary>
/// Wraps one IShapeStyle and hands out six adapter objects over it, each built on first request and
/// then cached. The setters leave the cached adapter alone and instead copy the given object's
/// state into the wrapped style through that adapter type's static copy method. The static CopyFrom
/// overloads copy shape style properties into another style, either from a style or from a host's
/// style.
/// </summary>
internal sealed class ServiceHost {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly IShapeStyle style;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ShapeStyleAdapter layouts;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private StyleAccessor fonts;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private duv images;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private kdc shapes;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ShapeAdapter palettes;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private eqa styles;
	internal ServiceHost(IShapeStyle style) {
		this.style = style;
	}
	public ShapeStyleAdapter GetLayouts() => layouts ?? (layouts = new ShapeStyleAdapter(style));
	/// <summary>
	/// The value is not stored, so GetLayouts still returns the adapter it built earlier; the same
	/// holds for every setter below.
	/// </summary>
	public void SetLayouts(ShapeStyleAdapter value) {
		ShapeStyleAdapter.CopyStateFrom(style, value);
	}
	public StyleAccessor GetFonts() => fonts ?? (fonts = new StyleAccessor(style));
	public void SetFonts(StyleAccessor value) {
		StyleAccessor.CopyStyle(style, value);
	}
	public duv GetImages() => images ?? (images = new duv(style));
	public void SetImages(duv value) {
		duv.asyq(style, value);
	}
	public kdc GetShapes() => shapes ?? (shapes = new kdc(style));
	public void SetShapes(kdc value) {
		kdc.ciiv(style, value);
	}
	public ShapeAdapter GetPalettes() => palettes ?? (palettes = new ShapeAdapter(style));
	public void SetPalettes(ShapeAdapter value) {
		ShapeAdapter.CopyFillFrom(style, value);
	}
	internal eqa GetStyles() => styles ?? (styles = new eqa(style));
	internal void SetStyles(eqa value) {
		eqa.axir(style, value);
	}
	/// <summary>
	/// Copies visibility, dash style, shadow, grid snap and head dash, then sets the content id
	/// last. A null source skips the property copies and sets ContentId.arum.
	/// </summary>
	internal static void CopyFrom(IShapeStyle target, IShapeStyle source) {
		ContentId contentId;
		if (source != null) {
			target.SetVisible(source.GetVisible());
			target.SetDashStyle(source.GetDashStyle());
			target.SetShadowEnabled(source.__nbd2eb3049297ddab6f6cbc3a());
			target.SetSnapToGrid(source.GetSnapToGrid());
			target.SetHeadDash(source.GetHeadDash());
			PdfDocument2 targetDocument = target.__n724c6c05fcfcda8ba1fdd15f();
			PdfDocument2 sourceDocument = source.__n724c6c05fcfcda8ba1fdd15f();
			// Across documents, the source id is converted with the mapping from
			// targetDocument.cttu. Within one document the source must be a CacheItem, or the cast
			// throws InvalidCastException, and its id is reused after ColorFactory.brgr runs on
			// it.
			if (!ReferenceEquals(targetDocument, sourceDocument)) {
				contentId = source.__na2aa62eca538288bc4c646ad().__nd877e7753c94ce28df2d920c(targetDocument.cttu(sourceDocument));
			} else {
				ColorFactory.brgr((CacheItem)source);
				contentId = source.__na2aa62eca538288bc4c646ad();
			}
		} else
			contentId = ContentId.arum;
		target.__n0b2ccaf5128baffd1769c6a4(contentId);
	}
	internal static void CopyFrom(IShapeStyle target, ServiceHost source) {
		// A null host is treated as a null style.
		CopyFrom(target, source != null ? source.style : null);
	}
}
