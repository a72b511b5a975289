/*
 * Exposes one shared StopMarker, created with the value 7 through the private constructor.
 */
using System.Diagnostics;

internal sealed class StopMarker : ValueRounder
{
    private StopMarker(int value) : base(value)
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly StopMarker Sentinel = new StopMarker(7);
}
