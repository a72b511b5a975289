/*
 * Structs that compute paint bounds lazily for a brush drawn with a pen and resolver, caching the
 * result until it is reset. LazyBrushTransform always uses the identity transform.
 * BrushTransformState switches between the identity and the path's transform depending on
 * inversion, and resets its cached bounds when that choice changes. PaintContext only groups a
 * resolver, a blend mode and a color.
 */
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed partial class TransformedBrush2 : DrawingContextBase
{
  private partial struct LazyBrushTransform : IBounded
  {
    public LazyBrushTransform(
      Brush3 brush,
      in Pen2 pen,
      CachedResolver<NormalizedVector4SourceC> resolver,
      InternalContext context)
    {
      this.brush = brush;
      this.pen = pen;
      this.resolver = resolver;
      this.context = context;
      // bounds starts at Bounds.baho. GetResult recomputes it whenever bounds.baic() holds and
      // otherwise returns the stored value.
      this.bounds = Bounds.baho;
    }

    public void __nfad9fd6d645618c2cfb19cbb(bool isInverted)
    {
    }

    [SpecialName]
    public Bounds GetResult()
    {
      if (this.bounds.baic())
        this.bounds = (Bounds) this.context.bcjt(this.pen.chal(PenColor.bnpb), PaintHelper.bkmh((Canvas2) this.resolver), Matrix3x2.Identity).aafq(this.brush).GetResult();
      return this.bounds;
    }

    [SpecialName]
    public Matrix3x2 GetTransform()
    {
      return Matrix3x2.Identity;
    }
  }

  private readonly partial struct PaintContext
  {
    public PaintContext(
      CachedResolver<NormalizedVector4SourceC> resolver,
      BlendMode2 blendMode,
      ColorValue color)
    {
      this.resolver = resolver;
      this.blendMode = blendMode;
      this.color = color;
    }
  }

  private partial struct BrushTransformState : IBounded
  {
    public BrushTransformState(
      PathBuilder path,
      Brush3 brush,
      in Pen2 pen,
      CachedResolver<NormalizedVector4SourceC> resolver,
      InternalContext context,
      Brush3 fallbackBrush = null)
    {
      this.path = path;
      this.brush = brush;
      this.pen = pen;
      this.resolver = resolver;
      this.context = context;
      this.fallbackBrush = fallbackBrush;
      this.ignoreTransform = true;
      this.bounds = Bounds.baho;
    }

    public void __nfad9fd6d645618c2cfb19cbb(bool isInverted)
    {
      // The wanted value is true unless the call is inverted and the path transform is not the
      // identity. For example, isInverted true with a scaled path gives false. Only a change
      // toggles the flag and resets bounds to Bounds.baho, so GetResult recomputes with the new
      // choice.
      if (this.ignoreTransform != (!isInverted || this.path.csvh().IsIdentity))
      {
        this.ignoreTransform = !this.ignoreTransform;
        this.bounds = Bounds.baho;
      }
    }

    [SpecialName]
    public Bounds GetResult()
    {
      // fallbackBrush is passed by ref to ffb.bapg, so this computation may replace the fallback
      // brush stored in the struct.
      if (this.bounds.baic())
        this.bounds = (Bounds) this.context.bcjt(this.pen.chal(PenColor.bnpb), PaintHelper.bkmh((Canvas2) this.resolver), Matrix3x2.Identity).aafq(ffb.bapg(this.path, this.brush, this.ignoreTransform, ref this.fallbackBrush)).GetResult();
      return this.bounds;
    }

    [SpecialName]
    public Matrix3x2 GetTransform()
    {
      // This matches the choice used for the bounds: the path's transform only when
      // ignoreTransform is false.
      if (!this.ignoreTransform)
        return this.path.csvh();
      return Matrix3x2.Identity;
    }
  }
}
