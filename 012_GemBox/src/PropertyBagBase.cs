/*
 * Abstract bounds-derived contract. It exposes integer edges, offset, stride, layer and order,
 * plus an enabled flag. It also declares region copy and move operations and a three-coordinate
 * lookup.
 */
using SC = System.Collections;

internal abstract class PropertyBagBase : BoundsBase
{
    /// <summary>
    /// Each getter carries SpecialName, which marks its name to tools as having special meaning, as
    /// property accessors do.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public abstract int __ncffa5ce973c86892e5b531df();
    [System.Runtime.CompilerServices.SpecialName]
    public abstract int GetLayer();
    [System.Runtime.CompilerServices.SpecialName]
    public abstract int GetBottom();
    [System.Runtime.CompilerServices.SpecialName]
    public abstract int __n5c823e16faed35d9e056b4b6();
    [System.Runtime.CompilerServices.SpecialName]
    public abstract int GetOrder();
    [System.Runtime.CompilerServices.SpecialName]
    public abstract bool IsEnabled();
    [System.Runtime.CompilerServices.SpecialName]
    public abstract int GetRight();
    [System.Runtime.CompilerServices.SpecialName]
    public abstract int GetOffsetY();
    /// <summary>
    /// The stride pairs with the per-buffer stride arguments of CopyRegion and MoveRegion.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public abstract int GetStride();
    [System.Runtime.CompilerServices.SpecialName]
    public abstract int GetLeft();
    [System.Runtime.CompilerServices.SpecialName]
    public abstract int GetTop();
    /// <summary>
    /// Copies a width by height block. The block starts at sourceX, sourceY in a source laid out
    /// with sourceStride. It lands at targetX, targetY in a target using targetStride. An optional
    /// mask object is passed along.
    /// </summary>
    public abstract void CopyRegion(object source, int sourceX, int sourceY, int sourceStride, object target, int targetX, int targetY, int targetStride, object mask, int width, int height);
    /// <summary>
    /// Same parameter layout as CopyRegion, but declared as a separate move operation.
    /// </summary>
    public abstract void MoveRegion(object source, int sourceX, int sourceY, int sourceStride, object target, int targetX, int targetY, int targetStride, object mask, int width, int height);
    public abstract bool TryLocate(int x, int y, int z);
}
