/// <summary>
/// RoundingComparer fixed at 7 digits; the constructor is private, so the shared Instance is the
/// only way to get one.
/// </summary>
internal sealed class DoubleComparer : RoundingComparer
{
    private DoubleComparer(int digits) : base(digits)
    {
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly DoubleComparer Instance = new DoubleComparer(7);
}
