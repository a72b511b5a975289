/*
 * TileJob is a quantizer job that keeps a dce source. TileWorkItem holds options, source and
 * target buffers, metrics, a start and a length. It implements cvb by forwarding each item to
 * audm.
 */
using System.Runtime.CompilerServices;

internal sealed partial class TileJob<T0> : QuantizerCore<T0> where T0 : unmanaged, IPixel<T0> {
  public TileJob(FontMetrics3 metrics, dce source, ColorTable<T0> palette, QuantizerOptions options) : base(metrics, palette, options) {
    audf = source;
  }

  private readonly partial struct TileWorkItem : cvb {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TileWorkItem(QuantizerOptions options, Buffer2<T0> source, Buffer2<T0> target, FontMetrics3 metrics, int start, int length) {
      audg = options;
      audh = source;
      audi = target;
      audj = metrics;
      audk = start;
      audl = length;
    }

    /// <summary>
    /// This is an explicit interface implementation, so it can only be called through a cvb
    /// reference.
    /// </summary>
    void cvb.__nf985ccbe437855fbac41d54c(in gzl item) {
      audm(in item);
    }
  }
}
