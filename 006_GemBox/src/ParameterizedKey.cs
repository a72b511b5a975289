/*
 * Abstract Fill that carries a tiling mode and a parts array. It equals another ParameterizedKey
 * only when both modes match and the parts are equal element by element.
 */
using System;
using System.Diagnostics;
using System.Linq;

internal abstract partial class ParameterizedKey : Fill
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly TilingMode mode;

    protected ParameterizedKey(TilingMode tilingMode, params Part[] parts)
    {
        mode = tilingMode;
        abxx = parts;
    }

    protected TilingMode GetOwner()
    {
        return mode;
    }

    protected Part[] GetParts()
    {
        return abxx;
    }

    public override bool Equals(Fill other)
    {
        if (other is ParameterizedKey && GetOwner() == ((ParameterizedKey) other).GetOwner())
        {
            Part[] parts = GetParts();
            // A null parts array makes Equals return false whatever other holds.
            if (parts == null)
            {
                return false;
            }
            return parts.SequenceEqual(((ParameterizedKey) other).GetParts());
        }
        return false;
    }
}
