/*
 * Adapts the untyped block operations of BlockAccessorBase to Int32 arrays: CopyBlock forwards to
 * BlendRows and MoveBlock to BlendColumns, passing every offset, count and stride through
 * unchanged. Subclasses supply the two blend methods.
 */
using System;

internal abstract class PixelBlendBase : BlockAccessorBase{

    public abstract void BlendRows (Int32[] source, Int32 sourceOffset, Int32 sourceCount, Int32 sourceStride, Int32[] destination, Int32 destinationIndex, Int32 destinationCount, Int32 destinationStride, Int32[] destinationSums, Int32 destinationSumsOffset, Int32 destinationSumsStride);
    public abstract void BlendColumns (Int32[] source, Int32 sourceOffset, Int32 sourceCount, Int32 sourceStride, Int32[] destination, Int32 destinationIndex, Int32 destinationCount, Int32 destinationStride, Int32[] sums, Int32 sumsOffset, Int32 sumsStride);
    /// <summary>
    /// Length is overridden here to the constant 3, so every subclass reports 3 unless it overrides
    /// again.
    /// </summary>
    protected PixelBlendBase (){}[System.Runtime.CompilerServices.SpecialName] public override Int32 Length () {
        return 3;
    }
    public override void CopyBlock (Object source, Int32 sourceOffset, Int32 sourceCount, Int32 sourceStride, Object destination, Int32 destinationIndex, Int32 destinationCount, Int32 destinationStride, Object destinationSums, Int32 destinationSumsOffset, Int32 destinationSumsStride) {
            // The casts throw InvalidCastException unless source, destination and sums are Int32
            // arrays; a null argument passes through the cast as null.
            this.BlendRows ((Int32[]) source, sourceOffset, sourceCount, sourceStride, (Int32[]) destination, destinationIndex, destinationCount, destinationStride, (Int32[]) destinationSums, destinationSumsOffset, destinationSumsStride);
    }
    public override void MoveBlock (Object source, Int32 sourceOffset, Int32 sourceCount, Int32 sourceStride, Object destination, Int32 destinationIndex, Int32 destinationCount, Int32 destinationStride, Object sums, Int32 sumsOffset, Int32 sumsStride) {
            // The same casting rules apply here, with sums passed to BlendColumns.
            this.BlendColumns ((Int32[]) source, sourceOffset, sourceCount, sourceStride, (Int32[]) destination, destinationIndex, destinationCount, destinationStride, (Int32[]) sums, sumsOffset, sumsStride);
    }
}
