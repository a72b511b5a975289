/*
 * Adapts the object-typed block copy and move members of Edge to Int32 arrays. Each override casts
 * source, target and buffer to Int32[] and passes every index, stride and count unchanged to the
 * typed abstract overload that subclasses implement. Dimensions reports 3.
 */
using System;

internal abstract class IntArrayCopierBase : Edge
{
    #region Constructors

    protected IntArrayCopierBase() { }

    #endregion
    #region PublicAbstractMethods

    public abstract void CopyIntBlocks(Int32[] source, Int32 sourceIndex, Int32 sourceStride, Int32 count, Int32[] target, Int32 targetIndex, Int32 targetStride, Int32[] buffer, Int32 bufferIndex, Int32 bufferStride);

    public abstract void MoveIntBlocks(Int32[] source, Int32 sourceIndex, Int32 sourceStride, Int32 count, Int32[] target, Int32 targetIndex, Int32 targetStride, Int32[] buffer, Int32 bufferIndex, Int32 bufferStride);
    #endregion
    #region PublicOverrideMethods

    [global::System.Runtime.CompilerServices.SpecialName]
    public override Int32 Dimensions() { return 3; }

    /// <summary>
    /// Each cast throws InvalidCastException if the argument is an object other than Int32[]. A
    /// null argument passes through as null to the typed overload.
    /// </summary>
    public override void CopyIntBlocks(Object source, Int32 sourceIndex, Int32 sourceStride, Int32 count, Object target, Int32 targetIndex, Int32 targetStride, Object buffer, Int32 bufferIndex, Int32 bufferStride)
    {
        this.CopyIntBlocks((Int32[])source, sourceIndex, sourceStride, count, (Int32[])target, targetIndex, targetStride, (Int32[])buffer, bufferIndex, bufferStride);
    }

    /// <summary>
    /// Forwards exactly as the copy override does, so copy and move differ only in the typed
    /// overload each subclass supplies.
    /// </summary>
    public override void MoveIntBlocks(Object source, Int32 sourceIndex, Int32 sourceStride, Int32 count, Object target, Int32 targetIndex, Int32 targetStride, Object buffer, Int32 bufferIndex, Int32 bufferStride)
    {
        this.MoveIntBlocks((Int32[])source, sourceIndex, sourceStride, count, (Int32[])target, targetIndex, targetStride, (Int32[])buffer, bufferIndex, bufferStride);
    }
    #endregion
}
