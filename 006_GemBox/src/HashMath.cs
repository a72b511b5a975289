/// <summary>
/// Integer hash helpers; HashMod multiplies with wraparound, then takes the unsigned remainder
/// modulo 1000000007.
/// </summary>
internal static class HashMath
{
	public static int MultiplyBy101(int x) => x * 101;

	public static int HashMod(int x) => (int)((uint)(314159269 * x) % 1000000007u);
}
