/*
 * Provides a lazily built lookup table that maps one-byte and two-byte operator codes to named
 * entries with a value category, plus a static list of names. Find combines the two bytes into one
 * integer key the same way the Add helpers do while the table is built, and returns the matching
 * entry or null. The table is created on the first Find through Lazy. The name list is built when
 * ReservedNameSource is first initialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

internal static class ReservedNameSource
{
    /// <summary>
    /// Built once from three table strings, which are passed with the declaring type to
    /// XmlNameTableExtensions.AsNames.
    /// </summary>
    public static readonly IEnumerable<string> Extensions = XmlNameTableExtensions.AsNames(typeof(ReservedNameSource), new string[] { StringTable.bvwc(-1060937045), StringTable.bvwc(-1060730034), StringTable.bvwc(-1060870971) });
}

/// <summary>
/// One table entry holding its name, its two code bytes and the category of value it takes;
/// instances are created only inside CreateOperators.
/// </summary>
internal sealed class DictOperator
{
    private readonly byte first;
    private readonly byte second;
    private readonly EntryCategory category;
    private readonly string name;

    private DictOperator(string name, byte first, byte second, EntryCategory category)
    {
        this.first = first;
        this.second = second;
        this.name = name;
        this.category = category;
    }

    /// <summary>
    /// Lazy defers building the table to the first Find and, in its default thread-safety mode,
    /// builds it only once even with concurrent callers.
    /// </summary>
    private static readonly Lazy<Dictionary<int, DictOperator>> operators = new Lazy<Dictionary<int, DictOperator>>(() => CreateOperators());

    public string GetName()
    {
        return name;
    }

    public static DictOperator Find(byte first, byte second)
    {
        // The key puts second in the high byte and first in the low byte: first 12 and second 2
        // give 2 << 8 | 12 = 524. An unknown pair leaves value null, so the caller gets null
        // rather than an exception.
        operators.Value.TryGetValue(second << 8 | first, out DictOperator value);
        return value;
    }

    /// <summary>
    /// Fills the table with one-byte operators, keyed by their own value, and with two-byte
    /// operators whose first byte is 12. Every key must be unique, because Dictionary.Add throws on
    /// a duplicate and the whole table would then fail to build.
    /// </summary>
    private static Dictionary<int, DictOperator> CreateOperators()
    {
        Dictionary<int, DictOperator> dictionary = new Dictionary<int, DictOperator>();

        Add(dictionary, 0, StringTable.bvwc(-1060719448), EntryCategory.SID);
        Add(dictionary, 1, StringTable.bvwc(-1060719426), EntryCategory.SID);
        // The key is 0 << 8 | 12 = 12, the same key a one-byte operator 12 would take, so Find(12,
        // 0) returns this entry.
        Add(dictionary, 12, 0, StringTable.bvwc(-1060719437), EntryCategory.SID);
        Add(dictionary, 2, StringTable.bvwc(-1060719485), EntryCategory.SID);
        Add(dictionary, 3, StringTable.bvwc(-1060719470), EntryCategory.SID);
        Add(dictionary, 4, StringTable.bvwc(-1060719389), EntryCategory.SID);
        Add(dictionary, 12, 1, StringTable.bvwc(-1060719376), EntryCategory.Boolean);
        Add(dictionary, 12, 2, StringTable.bvwc(-1060719421), EntryCategory.Number);
        Add(dictionary, 12, 3, StringTable.bvwc(-1060719571), EntryCategory.Number);
        Add(dictionary, 12, 4, StringTable.bvwc(-1060719563), EntryCategory.Number);
        Add(dictionary, 12, 5, StringTable.bvwc(-1060719586), EntryCategory.Number);
        Add(dictionary, 12, 6, StringTable.bvwc(-1060719506), EntryCategory.Number);
        Add(dictionary, 12, 7, StringTable.bvwc(-1060719493), EntryCategory.Array);
        Add(dictionary, 13, StringTable.bvwc(-1060719548), EntryCategory.Number);
        Add(dictionary, 5, StringTable.bvwc(-1060719525), EntryCategory.Array);
        Add(dictionary, 12, 8, StringTable.bvwc(-1060719190), EntryCategory.Number);
        Add(dictionary, 14, StringTable.bvwc(-1060719180), EntryCategory.Array);
        Add(dictionary, 15, StringTable.bvwc(-1060719217), EntryCategory.Number);
        Add(dictionary, 16, StringTable.bvwc(-1060719203), EntryCategory.Number);
        Add(dictionary, 17, StringTable.bvwc(-1060719124), EntryCategory.Number);
        Add(dictionary, 18, StringTable.bvwc(-1060719106), EntryCategory.NumberNumber);
        Add(dictionary, 12, 20, StringTable.bvwc(-1060719156), EntryCategory.Number);
        Add(dictionary, 12, 21, StringTable.bvwc(-1060719144), EntryCategory.SID);
        Add(dictionary, 12, 22, StringTable.bvwc(-1060719319), EntryCategory.SID);
        Add(dictionary, 12, 23, StringTable.bvwc(-1060719308), EntryCategory.SID);
        Add(dictionary, 12, 30, StringTable.bvwc(-1060719360), EntryCategory.SID_SID_Number);
        Add(dictionary, 12, 31, StringTable.bvwc(-1060719334), EntryCategory.Number);
        Add(dictionary, 12, 32, StringTable.bvwc(-1060719257), EntryCategory.Number);
        Add(dictionary, 12, 33, StringTable.bvwc(-1060719283), EntryCategory.Number);
        Add(dictionary, 12, 34, StringTable.bvwc(-1060719265), EntryCategory.Number);
        Add(dictionary, 12, 35, StringTable.bvwc(-1060718930), EntryCategory.Number);
        Add(dictionary, 12, 36, StringTable.bvwc(-1060718916), EntryCategory.Number);
        Add(dictionary, 12, 37, StringTable.bvwc(-1060718926), EntryCategory.Number);
        Add(dictionary, 12, 38, StringTable.bvwc(-1060718975), EntryCategory.SID);
        Add(dictionary, 6, StringTable.bvwc(-1060718960), EntryCategory.Delta);
        Add(dictionary, 7, StringTable.bvwc(-1060718879), EntryCategory.Delta);
        Add(dictionary, 8, StringTable.bvwc(-1060718862), EntryCategory.Delta);
        Add(dictionary, 9, StringTable.bvwc(-1060718884), EntryCategory.Delta);
        Add(dictionary, 12, 9, StringTable.bvwc(-1060719061), EntryCategory.Number);
        Add(dictionary, 12, 10, StringTable.bvwc(-1060719045), EntryCategory.Number);
        Add(dictionary, 12, 11, StringTable.bvwc(-1060719093), EntryCategory.Number);
        Add(dictionary, 10, StringTable.bvwc(-1060719078), EntryCategory.Number);
        Add(dictionary, 11, StringTable.bvwc(-1060718994), EntryCategory.Number);
        Add(dictionary, 12, 12, StringTable.bvwc(-1060719006), EntryCategory.Delta);
        Add(dictionary, 12, 13, StringTable.bvwc(-1060718990), EntryCategory.Delta);
        Add(dictionary, 12, 14, StringTable.bvwc(-1060719038), EntryCategory.Boolean);
        Add(dictionary, 12, 17, StringTable.bvwc(-1060719022), EntryCategory.Number);
        Add(dictionary, 12, 18, StringTable.bvwc(-1060718658), EntryCategory.Number);
        Add(dictionary, 12, 19, StringTable.bvwc(-1060718716), EntryCategory.Number);
        Add(dictionary, 19, StringTable.bvwc(-1060718612), EntryCategory.Number);
        Add(dictionary, 20, StringTable.bvwc(-1060718624), EntryCategory.Number);
        Add(dictionary, 21, StringTable.bvwc(-1060718644), EntryCategory.Number);

        return dictionary;
    }

    /// <summary>
    /// Two-byte form, keyed exactly as Find computes it.
    /// </summary>
    private static void Add(Dictionary<int, DictOperator> dictionary, byte first, byte second, string name, EntryCategory category)
    {
        dictionary.Add(second << 8 | first, new DictOperator(name, first, second, category));
    }

    /// <summary>
    /// One-byte form: the key is first alone and second is stored as 0, so Find(first, 0) finds it;
    /// for example, the entry added with 13 is found by Find(13, 0).
    /// </summary>
    private static void Add(Dictionary<int, DictOperator> dictionary, byte first, string name, EntryCategory category)
    {
        dictionary.Add(first, new DictOperator(name, first, 0, category));
    }
}
