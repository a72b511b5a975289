internal sealed partial class BackgroundFillJob<T0> : aib<T0> where T0 : unmanaged, IPixel<T0> {
  public BackgroundFillJob(FontMetrics3 metrics, gfw fill, ColorTable<T0> palette, QuantizerOptions options) : base(metrics, fill, palette, options) {
    aufa = fill;
  }

  static BackgroundFillJob() {
    // Runs once per closed generic type, so every job of the same pixel type shares the value in
    // auez.
    auez = BitOrder.bfbb(0, 10, 0, 255);
  }

  protected override void DrawBackground() {
    // The fill is drawn first, and the base background pass runs after it.
    ut.ozl(new hfd(aufa.bdvu(), auez), cggy, cggx, bfub());
    base.DrawBackground();
  }
}
