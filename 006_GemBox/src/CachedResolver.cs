/*
 * Wraps a source image together with a working copy that is created only when needed. In shared
 * mode the source itself is the working image. Otherwise the first GetResolver call clones the
 * source. Layout size and filter resolution read the working image once it exists and the source
 * before that, so a caller that never asks for the working image never pays for a clone. A
 * concurrent dictionary holds per-instance state handed out by GetState.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

internal sealed class CachedResolver<TPixel> : Canvas2 where TPixel : unmanaged, IPixel<TPixel>
{
  private readonly ExecutionSettings context;
  private readonly bool isShared;
  private readonly Image<TPixel> source;
  private readonly ConcurrentDictionary<object, object> state;
  private Image<TPixel> resolver;

  public CachedResolver(
    ExecutionSettings context,
    Image<TPixel> source,
    bool isShared)
  {
    this.state = new ConcurrentDictionary<object, object>();
    this.context = context;
    this.isShared = isShared;
    this.source = source;
    if (!this.isShared)
      return;
    this.resolver = source;
  }

  public ExecutionSettings GetContext() => this.context;

  public IDictionary<object, object> GetState() => (IDictionary<object, object>) this.state;

  internal Image<TPixel> Resolver
  {
    get => this.resolver;
    set => this.resolver = value;
  }

  public Image<TPixel> GetResolver()
  {
    // In non-shared mode the first call clones the source, and every later call returns that same
    // clone.
    if (!this.isShared && this.resolver == null)
      this.resolver = this.source.Clone();
    return this.resolver;
  }

  public Size2 GetLayoutMetrics() => this.GetSourceResolver().GetSize();

  public Canvas2 Resolve(ImageFilter filter)
  {
    return this.Resolve(filter, this.GetSourceResolver());
  }

  internal Context GetSourceResolver()
  {
    Image<TPixel> image = this.resolver;
    return image == null ? ImageContextFactory.Create(this.source) : ImageContextFactory.Create(image);
  }
}
