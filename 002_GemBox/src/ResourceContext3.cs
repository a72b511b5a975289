using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Holds either a number or an alignment. The number form always carries Alignment.Undefined and
/// the alignment form always carries 0.0.
/// </summary>
internal struct ResourceContext3
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Alignment alignment;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double number;

    private ResourceContext3(double d)
    {
        alignment = Alignment.Undefined;
        number = d;
    }

    private ResourceContext3(Alignment i)
    {
        // Undefined is accepted besides the five defined values; any other enum value throws.
        if (!IsDefinedAlignment(i) && i != Alignment.Undefined)
        {
            throw new ArgumentException(ResourceStrings.ResolveString(1898336116));
        }

        alignment = i;
        number = 0.0;
    }

    private static bool IsDefinedAlignment(Alignment i)
    {
        if (i != Alignment.Bottom && i != Alignment.Top && i != Alignment.Center && i != Alignment.Inside)
        {
            return i == Alignment.Outside;
        }

        return true;
    }

    public static implicit operator ResourceContext3(Alignment i)
    {
        return new ResourceContext3(i);
    }

    public static implicit operator ResourceContext3(double d)
    {
        return new ResourceContext3(d);
    }

    public double GetNumber()
    {
        return number;
    }

    public Alignment GetAlignment()
    {
        return alignment;
    }
}
