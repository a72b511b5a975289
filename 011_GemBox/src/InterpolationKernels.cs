/*
 * Two readonly state structs each carry a left, top, right and bottom edge, resource options, and
 * a writer or callback. Because the writer type is a struct generic parameter, each writer gets
 * its own instantiation and is held without boxing.
 */
using System.Runtime.CompilerServices;

internal static partial class InterpolationKernels {
  private readonly partial struct LinearKernelState<T0, T1> where T0 : struct, ISpanWriter<T1> where T1 : unmanaged {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public LinearKernelState(int left, int top, int right, int bottom, ResourceOptions options, in T0 writer) {
      augc = left;
      augd = top;
      auge = right;
      augf = bottom;
      augg = options;
      // The writer is passed by in to avoid a copy at the call, but storing it in the field copies
      // the struct.
      augh = writer;
    }
  }

  private readonly partial struct CubicKernelState<T0, T1> where T0 : struct, ISpanCallback<T1> where T1 : unmanaged {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public CubicKernelState(int left, int top, int right, int bottom, ResourceOptions options, in T0 callback) {
      augt = left;
      augu = top;
      augv = right;
      augw = bottom;
      augx = options;
      // The callback is stored by value in the same way, so changes the callback makes to its own
      // fields do not reach the caller's instance.
      augy = callback;
    }
  }
}
