/// <summary>
/// Holds an immutable pair of integers, readable only through First and Second. ToString places the
/// two values between three resource strings, formatting them with the invariant culture so the
/// text stays the same under any locale.
/// </summary>
internal readonly struct GlyphCluster
{
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly int first;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private readonly int second;
internal GlyphCluster(int first, int second) { this.first = first; this.second = second; } public int First() { return first; } public int Second() { return second; } public override string ToString() { return StringResources.GetString(1104285370) + First().ToString(System.Globalization.CultureInfo.InvariantCulture) + StringResources.GetString(1104334560) + Second().ToString(System.Globalization.CultureInfo.InvariantCulture) + StringResources.GetString(1104334907); } }
