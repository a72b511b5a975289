/*
 * Supplies lazily built shared gradient data: two stop arrays, plus one GradientFunction per
 * GradientKind cached in an array sized by the enum's member count.
 */
using System;
using System.Diagnostics;

internal static class GradientPresets
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static Gradient[] _defaultStops;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static Gradient[] _wideStops;

    static readonly GradientFunction[] _cache = new GradientFunction[EnumFormatter.byjn<GradientKind>()];

    public static Gradient[] GetDefaultStops()
    {
        if (_defaultStops == null)
        {
            // The two segments split stopBytes at index 1, one over each byte; GetWideStops splits
            // a four-byte array at index 2 instead.
            byte[] stopBytes = { 0, 255 };
            _defaultStops = new Gradient[]
            {
                new Gradient(new ByteSegment(0, 1, stopBytes), new ByteSegment(1, 2, stopBytes))
            };
        }
        return _defaultStops;
    }


    public static Gradient[] GetWideStops()
    {
        if (_wideStops == null)
        {
            byte[] stopBytes = { 0, 0, 255, 255 };
            _wideStops = new Gradient[]
            {
                new Gradient(new ByteSegment(0, 2, stopBytes), new ByteSegment(2, 4, stopBytes))
            };
        }
        return _wideStops;
    }


    public static GradientFunction GetCached(this GradientKind kind)
    {
        // Undefined has no function and yields null.
        if (kind == GradientKind.Undefined)
            return null;

        GradientFunction function = _cache[(int)kind];
        // Racing first calls may each build a function; Exchange keeps whichever is stored last,
        // while each caller returns the one it built.
        if (function == null)
            System.Threading.Interlocked.Exchange(
                ref _cache[(int)kind],
                function = CreateFunction(kind));
        return function;
    }

    static GradientFunction CreateFunction(GradientKind kind)
    {
        var builder = new FunctionBuilder(EnumHelper3.awzf(kind), null, null);
        // The builder is disposed in the finally block whether or not aaya throws.
        try
        {
            return (GradientFunction)builder.aaya();
        }
        finally
        {
            ((IDisposable)builder).Dispose();
        }
    }
}
