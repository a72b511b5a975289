/// <summary>
/// Lazily yields start, start plus step and so on while the predicate holds; for example, start 0,
/// step 2 and v &lt; 5 give 0, 2, 4.
/// </summary>
internal static class WhileSequences {
    public static System.Collections.Generic.IEnumerable<int> GenerateWhile(int start, System.Func<int, bool> predicate, int step) {
        return Enumerate(start, predicate, step);
    }
    private static System.Collections.Generic.IEnumerable<int> Enumerate(int start, System.Func<int, bool> predicate, int step) {
        // A zero step with a predicate that stays true never ends.
        for (int value = start; predicate(value); value += step) {
            yield return value;
        }
    }
}
