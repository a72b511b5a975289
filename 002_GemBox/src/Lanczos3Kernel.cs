/// <summary>
/// Pixel operation whose first method returns 3, the same cut-off Compute uses, and which applies
/// itself by passing itself to frame.ApplyTransform. Compute folds x to its absolute value, returns
/// 0 from 3 outward and otherwise multiplies vto(x) by vto(x/3).
/// </summary>
internal readonly struct Lanczos3Kernel : IPixelOperation {
    public float __n8c389ebbe519cc30ec2186fe() => 3;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public float Compute(float x) {
        if (x < 0) x = -x;
        return x < 3 ? AbsDifferenceSums.vto(x) * AbsDifferenceSums.vto(x / 3) : 0;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void __nfce1f3d0f9c91080d5c2c428<TPixel>(ImageFrame3<TPixel> frame) where TPixel : unmanaged, IPixel<TPixel> => frame.ApplyTransform(this);
}
