/// <summary>
/// Shared floating-point thresholds.
/// </summary>
internal static class Tolerances
{
	/// <summary>
	/// The epsilon value used for floating point calculations.
	/// </summary>
	public static readonly float Tolerance = 0.001f;
	
	/// <summary>
	/// The epsilon value used for floating point calculations.
	/// </summary>
	public static readonly float TinyValue = 1e-16f;
}
