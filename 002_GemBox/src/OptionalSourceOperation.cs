/*
 * Generic pixel operation whose constructor stores an optional size setting and a flag.
 */
using System;

internal sealed partial class OptionalSourceOperation<T0> : PixelOperationBase<T0> where T0 : unmanaged, IPixel<T0> {
    public OptionalSourceOperation(Nullable<SizeOption> b, Boolean c) {
        aeyj = b;
        aeyi = c;
    }
}
