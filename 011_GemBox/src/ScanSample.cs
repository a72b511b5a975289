/// <summary>
/// Plain holder of an index, count, active flag and scale factor.
/// </summary>
internal sealed class ScanSample {
    internal int Index;
    internal int Count;
    internal bool IsActive;
    internal float Scale;
    public ScanSample() {
    }
}
