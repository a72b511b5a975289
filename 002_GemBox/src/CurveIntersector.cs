/// <summary>
/// Abstract base for types that try to compute results for a start–end range into a span; None is
/// one shared NullRangeProvider instance.
/// </summary>
internal abstract class CurveIntersector
{
    public abstract bool TryIntersect(double start, double end, System.Span<double> results);

    protected CurveIntersector()
    {
    }

    public static readonly CurveIntersector None = new NullRangeProvider();
}
