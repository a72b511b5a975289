/*
 * An abstract base that derived surfaces implement to expose integer properties and region
 * operations; it holds no state of its own.
 */
using System.Numerics;

internal abstract class SurfaceBase : Element3
{
    protected SurfaceBase()
    {
    }

    public abstract int GetIdentifier();
    public abstract int GetStride();
    public abstract int GetCount();
    public abstract bool IsEnabled();
    public abstract int GetLeft();
    public abstract int GetLength();
    public abstract int GetOffset();
    public abstract int GetRight();
    public abstract int GetSize();
    public abstract int GetMode();
    public abstract int GetPosition();

    /// <summary>
    /// CopyRegion and FillRegion take the same parameters: three untyped buffers, each with an
    /// offset and a length, plus byte counts for the first two.
    /// </summary>
    public abstract void CopyRegion(object valueBuffer, int valueOffset, int valueLength, int nBytes, object transformBuffer, int transformOffset, int transformLength, int transfromNBytes, object brushBuffer, int brushOffset, int brushLength);
    public abstract void FillRegion(object valueBuffer, int valueOffset, int valueLength, int nBytes, object transformBuffer, int transformOffset, int transformLength, int transfromNBytes, object brushBuffer, int brushOffset, int brushLength);
    public abstract bool TryMatch(int offset, int nBytes, int elementFlags);
}
