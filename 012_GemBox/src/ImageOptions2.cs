/*
 * A mutable value type that groups six image settings, each read and written through a getter and
 * setter pair. Because it is a struct, a copy taken from a field or property is separate, and
 * setters called on that copy leave the original unchanged. The getters are marked readonly, so
 * they can be called on readonly instances without a defensive copy. A default instance has every
 * field at its default value.
 */
using System.Diagnostics;

internal struct ImageOptions2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private RowAccessor<float> coefficients;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IArgumentSet palette;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte alpha;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Cursor mode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EquatableBase target;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool enabled;

    public readonly RowAccessor<float> GetCoefficients()
    {
        return coefficients;
    }

    public void SetCoefficients(RowAccessor<float> value)
    {
        coefficients = value;
    }

    public readonly IArgumentSet GetPalette()
    {
        return palette;
    }

    public void SetPalette(IArgumentSet value)
    {
        palette = value;
    }

    public readonly byte GetAlpha()
    {
        return alpha;
    }

    public void SetAlpha(byte value)
    {
        alpha = value;
    }

    public readonly Cursor GetMode()
    {
        return mode;
    }

    public void SetMode(Cursor value)
    {
        mode = value;
    }

    public readonly EquatableBase GetTarget()
    {
        return target;
    }

    internal void SetTarget(EquatableBase value)
    {
        target = value;
    }

    public readonly bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }
}
