/*
 * Adapts SurfaceBase's object-typed region methods to float arrays. CopyRegion forwards to
 * ProcessForward and FillRegion forwards to ProcessReverse, passing every index and step
 * unchanged. Subclasses supply those two float[] methods.
 */
using System.Runtime.CompilerServices;
#nullable disable
internal abstract class FloatArrayConverter : SurfaceBase
{
  protected FloatArrayConverter()
  {
  }

  [SpecialName]
  public override int GetPosition() => 4;

  public abstract void ProcessForward(
    float[] dstPixel,
    int dstAlphaIndex,
    int dstAlphaStepX,
    int dstAlphaStepY,
    float[] srcPixel,
    int srcAlphaIndex,
    int srcAlphaStepX,
    int srcAlphaStepY,
    float[] backdrop,
    int backdropIndex,
    int backdropStep);

  public override void CopyRegion(
    object dstPixel,
    int dstAlphaIndex,
    int dstAlphaStepX,
    int dstAlphaStepY,
    object srcPixel,
    int srcAlphaIndex,
    int srcAlphaStepX,
    int srcAlphaStepY,
    object backdrop,
    int backdropIndex,
    int backdropStep)
  {
    // Each buffer is cast to float[], so a buffer of another element type throws
    // InvalidCastException, while null passes through to the subclass.
    this.ProcessForward((float[]) dstPixel, dstAlphaIndex, dstAlphaStepX, dstAlphaStepY, (float[]) srcPixel, srcAlphaIndex, srcAlphaStepX, srcAlphaStepY, (float[]) backdrop, backdropIndex, backdropStep);
  }

  public abstract void ProcessReverse(
    float[] dstPixel,
    int dstAlphaIndex,
    int dstAlphaStepX,
    int dstAlphaStepY,
    float[] srcPixel,
    int srcAlphaIndex,
    int srcAlphaStepX,
    int srcAlphaStepY,
    float[] backdrop,
    int backdropIndex,
    int backdropStep);

  public override void FillRegion(
    object dstPixel,
    int dstAlphaIndex,
    int dstAlphaStepX,
    int dstAlphaStepY,
    object srcPixel,
    int srcAlphaIndex,
    int srcAlphaStepX,
    int srcAlphaStepY,
    object backdrop,
    int backdropIndex,
    int backdropStep)
  {
    // Same casts as CopyRegion, but routed to the reverse operation.
    this.ProcessReverse((float[]) dstPixel, dstAlphaIndex, dstAlphaStepX, dstAlphaStepY, (float[]) srcPixel, srcAlphaIndex, srcAlphaStepX, srcAlphaStepY, (float[]) backdrop, backdropIndex, backdropStep);
  }
}
