#nullable disable
using System.Linq;


internal static class ArrayExtensions
{
    /// <summary>
    /// A null second array returns the first array itself, not a copy; a null first array throws.
    /// </summary>
    public static T[] Concat<T>(this T[] first, T[] second)
    {
        if (second == null)
        {
            return first;
        }

        var result = new T[first.Length + second.Length];
        for (int i = 0; i < first.Length; i++)
        {
            result[i] = first[i];
        }
        for (int j = 0; j < second.Length; j++)
        {
            result[j + first.Length] = second[j];
        }
        return result;
    }
}
