/*
 * Maps fill pattern kinds to names and back, and to 8×8 on/off grids that CreatePatterns builds
 * from each kind's text form. All lookups go through four static dictionaries.
 */
using System.Collections.Generic;

internal static class PatternNames
{
    private static readonly Dictionary<PatternKind, string> names;

    private static readonly Dictionary<string, PatternKind> kindsByName;

    private static readonly Dictionary<PatternKind, PatternKind> aliases;

    private static readonly Dictionary<PatternKind, bool[,]> patterns;

    /// <summary>
    /// Two labels are removed from each text, then the first 64 remaining characters fill the grid
    /// row by row, with 'W' giving true. For example, character 10 lands in row 1, column 2. A text
    /// shorter than 64 characters after stripping throws.
    /// </summary>
    private static Dictionary<PatternKind, bool[,]> CreatePatterns(Dictionary<PatternKind, string> a)
    {
        Dictionary<PatternKind, bool[,]> dictionary = new Dictionary<PatternKind, bool[,]>();
        string key = default(string);
        foreach (KeyValuePair<PatternKind, string> item in a)
        {
            key = item.Value.Replace(StringTable.GetLabel(-535377850), string.Empty).Replace(StringTable.GetLabel(-535622479), string.Empty);
            bool[,] array = new bool[8, 8];
            for (int i = 0; i < 64; i++)
            {
                array[i / 8, i % 8] = key[i] == 'W';
            }
            dictionary.Add(item.Key, array);
        }
        return dictionary;
    }

    public static bool[,] GetPattern(PatternKind? a)
    {
        if (!a.HasValue)
        {
            return null;
        }
        if (!patterns.TryGetValue(a.Value, out var value))
        {
            return null;
        }
        return value;
    }

    /// <summary>
    /// Null, empty and unknown names all give PatternKind.Clear.
    /// </summary>
    public static PatternKind Parse(string a)
    {
        if (string.IsNullOrEmpty(a))
        {
            return PatternKind.Clear;
        }
        if (kindsByName.TryGetValue(a, out var value))
        {
            return value;
        }
        return PatternKind.Clear;
    }

    /// <summary>
    /// An alias is replaced by its target once, without following further aliases, before the name
    /// lookup. Kinds with no name return a fixed label.
    /// </summary>
    public static string ToName(PatternKind a)
    {
        if (aliases.TryGetValue(a, out var value))
        {
            a = value;
        }
        if (names.TryGetValue(a, out var value2))
        {
            return value2;
        }
        return StringTable.GetLabel(-535377794);
    }
}
