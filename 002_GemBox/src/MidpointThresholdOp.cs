/*
 * Thresholds a pixel value to 1 or 0 around zero and reports a radius of 0.5. ApplyTo passes a
 * copy of itself to the frame's ApplyTransform.
 */
using System.Runtime.CompilerServices;

readonly struct MidpointThresholdOp : IPixelOperation {
  public float GetRadius () {
    return 0.5f;
  }
  [MethodImpl (MethodImplOptions.AggressiveInlining)]
  public float Apply (float value) {
    // The interval is open below and closed above, so 0.5 gives 1 and -0.5 gives 0.
    if (value > -0.5f && value <= 0.5f) {
      return 1f;
    }
    return 0f;
  }
  [MethodImpl (MethodImplOptions.AggressiveInlining)]
  public void ApplyTo<TPixel> (ImageFrame3<TPixel> frame) where TPixel : unmanaged, IPixel<TPixel> {
    frame.ApplyTransform<MidpointThresholdOp> (in this);
  }
}
