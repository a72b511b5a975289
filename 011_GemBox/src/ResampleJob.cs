/*
 * ResampleJob is a quantizer job that passes every setting to its base unchanged. Its two state
 * structs hold options, an owned int index buffer, the source buffer and a width. The linear
 * variant also carries a float scale.
 */
using System.Buffers;
using System.Runtime.CompilerServices;

internal sealed partial class ResampleJob<T0> : QuantizerBase<T0> where T0 : unmanaged, IPixel<T0> {
  public ResampleJob(FontMetrics3 metrics, int colorCount, bool dither, int ditherScale, ColorTable<T0> palette, QuantizerOptions options) : base(metrics, colorCount, dither, ditherScale,
    palette, options) {
  }

  private readonly partial struct ResampleLinearState : ILevelSettable {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ResampleLinearState(QuantizerOptions options, IMemoryOwner<int> indices, Buffer2<T0> source, int width, float scale) {
      auha = options;
      auhb = indices;
      auhc = source;
      auhd = width;
      auhe = scale;
    }
  }

  private readonly partial struct ResampleNearestState : ILevelSettable {
    /// <summary>
    /// The nearest variant has no scale, unlike the linear one.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ResampleNearestState(QuantizerOptions options, IMemoryOwner<int> indices, Buffer2<T0> source, int width) {
      auhf = options;
      auhg = indices;
      auhh = source;
      auhi = width;
    }
  }
}
