/*
 * PatternJob is a quantizer job built around a pattern. The constructor keeps the pattern and
 * derives audn from pattern.blcz() through the pixel operations for T0. PatternWorkItem bundles
 * metrics, options, an owned pixel buffer, a sampler, an origin, x and y scales and a target
 * buffer.
 */
using System.Buffers;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed partial class PatternJob<T0> : QuantizerCore<T0> where T0 : unmanaged, IPixel<T0> {
  public PatternJob(FontMetrics3 metrics, hfd pattern, ColorTable<T0> palette, QuantizerOptions options) : base(metrics, palette, options) {
    audo = pattern;
    // audn is computed once here from the pattern, not on each use.
    audn = fve<T0>.cgen.banb(pattern.blcz());
  }

  private readonly partial struct PatternWorkItem : ISpanWriter<float> {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public PatternWorkItem(FontMetrics3 metrics, QuantizerOptions options, IMemoryOwner<T0> buffer, ecb<T0> sampler, Vector2 origin, float scaleX,
               float scaleY, Buffer2<T0> target) {
      audp = metrics;
      audq = options;
      audv = buffer;
      audr = sampler;
      auds = origin;
      audt = scaleX;
      audu = scaleY;
      audw = target;
    }
  }
}
