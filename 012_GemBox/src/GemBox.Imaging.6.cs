/*
 * Declares an abstract processor base whose factory always builds a DefaultProcessor, plus a float
 * function processor that hands its Ease and EaseInverse calls to SrgbTransfer.
 */
using System;
using System.Runtime.CompilerServices;

abstract internal class ProcessorBase : ProcessorNode, ChannelLayout, IRasterSource
{
    abstract public int MapIndex(int p0);
    abstract public ImageInfo Transform2(ImageInfo p, int offset);
    abstract public ImageInfo Transform(ImageInfo p, int offset);
    public ProcessorBase(IPixelOperations a, DecodeContext b) : base(a, b)
    {
    }
    /// <summary>
    /// Returns a new DefaultProcessor on every call, passing both arguments straight through.
    /// </summary>
    public static ProcessorBase Create(ParentHost a, DecodeContext b)
    {
        return new DefaultProcessor(a, b);
    }
    public void Reset()
    {
    }
    /// <summary>
    /// Returns false for every value of a.
    /// </summary>
    public bool Supports(int a)
    {
        return false;
    }
}
sealed class FloatFunctionProcessor : TextAlignment
{
    public FloatFunctionProcessor(Paint2 owner, EasingTarget width) : base(owner, width)
    {
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override float Ease(float a)
    {
        return SrgbTransfer.ToSrgb(a);
    }
    /// <summary>
    /// Counterpart of Ease: it delegates to SrgbTransfer.ToLinear instead of ToSrgb.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override float EaseInverse(float a)
    {
        return SrgbTransfer.ToLinear(a);
    }
}
