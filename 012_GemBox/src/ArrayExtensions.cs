/// <summary>
/// Builds a new array holding first's elements followed by second's; a null second returns first
/// itself, not a copy.
/// </summary>
internal static class ArrayExtensions {
    public static T[] Concat<T>(this T[] first, T[] second) {
        if (second == null) {
            return first;
        }
        T[] result = new T[first.Length + second.Length];
        for (int i = 0; i < first.Length; i++) {
            result[i] = first[i];
        }
        for (int j = 0; j < second.Length; j++) {
            result[j + first.Length] = second[j];
        }
        return result;
    }
}
