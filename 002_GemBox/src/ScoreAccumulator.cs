/// <summary>
/// Holds a two-entry count array and a 2×2 matrix, all zeroed by Reset. Evaluate adds a weighted
/// sum of these to a base of 47.9 (57.0 − 9.1); for example, with only counts[0] = 2 it returns
/// 47.9 + 3.125 = 51.025.
/// </summary>
internal sealed class ScoreAccumulator
{
    private readonly int[] counts;
    private readonly int[][] matrix;
    public ScoreAccumulator() {
        counts = new int[2];
        matrix = new int[2][];
        GetMatrix()[0] = new int[2];
        GetMatrix()[1] = new int[2];
    }

    public int[] GetCounts() {
        return counts;
    }

    public int[][] GetMatrix() {
        return matrix;
    }

    public void Reset() {
        global::System.MemoryExtensions.AsSpan(GetCounts()).Clear();
        global::System.MemoryExtensions.AsSpan(GetMatrix()[0]).Clear();
        global::System.MemoryExtensions.AsSpan(GetMatrix()[1]).Clear();
    }

    public double Evaluate() {
        return GetBaseScore() + ((GetCounts()[0] * 1.5625) + (0.234375 * GetMatrix()[0][1])) + ((GetCounts()[1] * 2.578125) + (0.703125 * GetMatrix()[1][1])) + (1.796875 * GetMatrix()[0][0]) + (3.28125 * GetMatrix()[1][0]);
    }

    private static double GetBaseScore() {
        return 57.0 - 9.1;
    }
}
