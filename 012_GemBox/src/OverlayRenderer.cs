/*
 * Adds two DebugDraw overlays built from the settings' pyy() value, using two fixed static
 * colours, before the base class adds its own overlays.
 */
#nullable disable

internal sealed partial class OverlayRenderer<T> : bdw<T> where T : unmanaged, IElement<T> {
	public OverlayRenderer(RenderContext source, ayf settings, BufferDescriptor<T> pixels, Placement depth) : base(source, settings, pixels, depth) {
		adxu = settings;
	}

	static OverlayRenderer() {
		adxs = Color3.ezg(255, 153, 102, 128);
		adxt = Color3.ezh(102, 34, 0);
	}

	protected override void AddOverlays() {
		DebugDraw.afbx(new cev(adxu.pyy(), adxt), Context, PixelSource, GetContext());
		// The measure is a quarter of the pixel source value: 40 becomes 10. The base overlays are
		// added after these two.
		DebugDraw.afbx(new ShapeEffect(adxu.pyy(), adxs, (Measure)(PixelSource.__nea3c22fc87f2f393470b7108() / 4f)), Context, PixelSource, GetContext());
		base.AddOverlays();
	}
}
