/*
 * Generic pixel operation whose constructor stores a single flag in afdl.
 */
using System;

internal sealed partial class FlaggedOperation<T0> : PixelOperationBase<T0> where T0 : unmanaged, IPixel<T0> {
    public FlaggedOperation(Boolean b) {
        afdl = b;
    }
}
