/// <summary>
/// Box filter kernel with radius 0.5. A sample weighs 1 when its distance lies in (-0.5, 0.5] and 0
/// otherwise, and ApplyTo passes this kernel to the target's ApplyTransform.
/// </summary>
internal readonly struct BoxKernel : Brush2 {
    [System.Runtime.CompilerServices.SpecialName]
    public float Radius() => 0.5f;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public float Weight(float x) {
        // The half-open interval means a point exactly halfway, at -0.5 or 0.5, is weighted on
        // only one side: -0.5 gives 0 and 0.5 gives 1.
        if (x > -0.5f && x <= 0.5f)
            return 1;
        return 0;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void ApplyTo<TPixel>(ggq<TPixel> target) where TPixel : unmanaged, IPixel<TPixel> {
        target.ApplyTransform<BoxKernel>(in this);
    }

}

[System.Serializable]
internal sealed class ProcessingException3 : ExceptionBase {
    public ProcessingException3() { }
    public ProcessingException3(string message) : base(message) { }
    public ProcessingException3(System.Exception innerException) : base(innerException) { }
    public ProcessingException3(string message, System.Exception innerException) : base(message, innerException) { }
}
