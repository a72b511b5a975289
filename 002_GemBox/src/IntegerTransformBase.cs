/// <summary>
/// Adapts KernelBase's untyped region calls to integer lifting. CopyRegion casts its object
/// arguments to int arrays and runs ForwardLift, and WriteRegion does the same for InverseLift.
/// Subclasses supply only the two lifting routines. Each routine takes a strided source run and
/// strided low and high arrays, each array with its own offset and step.
/// </summary>
abstract class IntegerTransformBase : KernelBase {
  public abstract void ForwardLift (int[] source, int sourceOffset, int length, int step, int[] low, int lowOffset, int lowStep, int[] high, int highOffset, int highStep);
  public abstract void InverseLift (int[] source, int sourceOffset, int length, int step, int[] low, int lowOffset, int lowStep, int[] high, int highOffset, int highStep);
  protected IntegerTransformBase () {
  }
  public override int GetBitsPerSample () {
    return 3;
  }
  public override void CopyRegion (object source, int sourceOffset, int length, int step, object low, int lowOffset, int lowStep, object high, int highOffset, int highStep) {
    // The casts throw InvalidCastException when any of the three arguments is not an int array,
    // before any lifting begins.
    ForwardLift ((int[])source, sourceOffset, length, step, (int[])low, lowOffset, lowStep, (int[])high, highOffset, highStep);
  }
  public override void WriteRegion (object source, int sourceOffset, int length, int step, object low, int lowOffset, int lowStep, object high, int highOffset, int highStep) {
    InverseLift ((int[])source, sourceOffset, length, step, (int[])low, lowOffset, lowStep, (int[])high, highOffset, highStep);
  }
}
