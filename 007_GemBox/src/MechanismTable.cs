/*
 * Maps lookup keys to a description and an allowed flag, in a table built from pooled strings the
 * first time the type is used. The static constructor fills a local dictionary through the two
 * AddMechanism overloads, which can store one entry under several keys, and then publishes it to
 * the read-only field; after that the table is only read. TryGetInfo does an exact ordinal lookup
 * by key. ContainsName instead scans every entry and compares the given text against the stored
 * descriptions, not the keys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal static class MechanismTable
{
    /// <summary>
    /// Holds the text that MatchesName compares against, so ContainsName can pass a bound method to
    /// Enumerable.Any as its predicate.
    /// </summary>
    private sealed class NameFilter
    {
        public string name;

        public NameFilter()
        {
        }

        /// <summary>
        /// Ignores the entry's key and tests only its description, using ordinal string equality; a
        /// null name matches only an entry whose description is null.
        /// </summary>
        internal bool MatchesName(KeyValuePair<string, MechanismInfo> entry)
        {
            return entry.Value.Description == name;
        }

    }

    /// <summary>
    /// Value stored per key. Being a readonly struct, each dictionary entry carries its own copy of
    /// the description and flag, and entries added together through the params overload hold equal
    /// values.
    /// </summary>
    private readonly struct MechanismInfo
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly string Description;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly bool IsAllowed;

        public MechanismInfo(string description, bool isAllowed)
        {
            Description = description;
            IsAllowed = isAllowed;
        }
    }

    /// <summary>
    /// Keys use the ordinal comparer set up in the static constructor, so lookups are
    /// case-sensitive and independent of culture.
    /// </summary>
    private static readonly Dictionary<string, MechanismInfo> mechanisms;

    static MechanismTable()
    {
        // The table is built in a local and assigned to the field only at the end, so the field
        // never points at a half-filled dictionary.
        Dictionary<string, MechanismInfo> table = new Dictionary<string, MechanismInfo>(StringComparer.Ordinal);
        // Each call passes the description first, then the flag, then the key or keys. With
        // exactly one key the single-key overload is chosen; with more, the params overload.
        AddMechanism(table, StringPool.GetString(-1530329863), isAllowed: false, StringPool.GetString(-1530327510));
        AddMechanism(table, StringPool.GetString(-1530336101), isAllowed: false, StringPool.GetString(-1530336023));
        AddMechanism(table, StringPool.GetString(-1530336003), isAllowed: false, StringPool.GetString(-1530335964));
        AddMechanism(table, StringPool.GetString(-1530335944), isAllowed: false, StringPool.GetString(-1530335897));
        // Two keys share one description and flag here, so TryGetInfo returns the same values for
        // either key.
        AddMechanism(table, StringPool.GetString(-1530329904), isAllowed: true, StringPool.GetString(-1530330794), StringPool.GetString(-1530335877));
        AddMechanism(table, StringPool.GetString(-1530330068), isAllowed: false, StringPool.GetString(-1530327550));
        AddMechanism(table, StringPool.GetString(-1530335858), isAllowed: false, StringPool.GetString(-1530335807));
        AddMechanism(table, StringPool.GetString(-1530335787), isAllowed: false, StringPool.GetString(-1530336766));
        AddMechanism(table, StringPool.GetString(-1530336746), isAllowed: false, StringPool.GetString(-1530336674));
        AddMechanism(table, StringPool.GetString(-1530336686), isAllowed: false, StringPool.GetString(-1530336618));
        AddMechanism(table, StringPool.GetString(-1530330099), isAllowed: true, StringPool.GetString(-1530330690), StringPool.GetString(-1530336598));
        AddMechanism(table, StringPool.GetString(-1530329984), isAllowed: false, StringPool.GetString(-1530327530));
        AddMechanism(table, StringPool.GetString(-1530336579), isAllowed: false, StringPool.GetString(-1530336527));
        AddMechanism(table, StringPool.GetString(-1530336507), isAllowed: false, StringPool.GetString(-1530336422));
        AddMechanism(table, StringPool.GetString(-1530336402), isAllowed: false, StringPool.GetString(-1530336337));
        AddMechanism(table, StringPool.GetString(-1530336349), isAllowed: false, StringPool.GetString(-1530336288));
        AddMechanism(table, StringPool.GetString(-1530336268), isAllowed: false, StringPool.GetString(-1530337222));
        // Three keys share one entry. Dictionary.Add throws on a repeated key, so a duplicate
        // anywhere in these calls would make the static constructor fail and leave the type
        // unusable.
        AddMechanism(table, StringPool.GetString(-1530330012), isAllowed: true, StringPool.GetString(-1530330866), StringPool.GetString(-1530337202), StringPool.GetString(-1530337215));
        AddMechanism(table, StringPool.GetString(-1530337196), isAllowed: false, StringPool.GetString(-1530337167));
        AddMechanism(table, StringPool.GetString(-1530329777), isAllowed: true, StringPool.GetString(-1530330989));
        AddMechanism(table, StringPool.GetString(-1530337148), isAllowed: true, StringPool.GetString(-1530337116));
        AddMechanism(table, StringPool.GetString(-1530329286), isAllowed: false, StringPool.GetString(-1530330761));
        AddMechanism(table, StringPool.GetString(-1530337089), isAllowed: false, StringPool.GetString(-1530337050));
        AddMechanism(table, StringPool.GetString(-1530329240), isAllowed: false, StringPool.GetString(-1530330742));
        AddMechanism(table, StringPool.GetString(-1530337031), isAllowed: false, StringPool.GetString(-1530336961));
        AddMechanism(table, StringPool.GetString(-1530329195), isAllowed: false, StringPool.GetString(-1530330723));
        AddMechanism(table, StringPool.GetString(-1530336974), isAllowed: false, StringPool.GetString(-1530336911));
        AddMechanism(table, StringPool.GetString(-1530329505), isAllowed: true, StringPool.GetString(-1530330709));
        AddMechanism(table, StringPool.GetString(-1530336892), isAllowed: true, StringPool.GetString(-1530336877));
        AddMechanism(table, StringPool.GetString(-1530336857), isAllowed: true, StringPool.GetString(-1530336822));
        AddMechanism(table, StringPool.GetString(-1530315915), isAllowed: true, StringPool.GetString(-1530331042));
        AddMechanism(table, StringPool.GetString(-1530315898), isAllowed: true, StringPool.GetString(-1530330951), StringPool.GetString(-1530330670));
        AddMechanism(table, StringPool.GetString(-1530336802), isAllowed: true, StringPool.GetString(-1530336787));
        AddMechanism(table, StringPool.GetString(-1530315806), isAllowed: true, StringPool.GetString(-1530331055));
        AddMechanism(table, StringPool.GetString(-1530315852), isAllowed: true, StringPool.GetString(-1530330984));
        AddMechanism(table, StringPool.GetString(-1530336800), isAllowed: true, StringPool.GetString(-1530333696));
        AddMechanism(table, StringPool.GetString(-1530316522), isAllowed: false, StringPool.GetString(-1530330879));
        AddMechanism(table, StringPool.GetString(-1530316549), isAllowed: false, StringPool.GetString(-1530330899), StringPool.GetString(-1530330650));
        AddMechanism(table, StringPool.GetString(-1530316565), isAllowed: false, StringPool.GetString(-1530330932));
        AddMechanism(table, StringPool.GetString(-1530333669), isAllowed: true, StringPool.GetString(-1530333653));
        AddMechanism(table, StringPool.GetString(-1530316490), isAllowed: false, StringPool.GetString(-1530330937), StringPool.GetString(-1530330630));
        AddMechanism(table, StringPool.GetString(-1530333634), isAllowed: false, StringPool.GetString(-1530333625));
        AddMechanism(table, StringPool.GetString(-1530333606), isAllowed: true, StringPool.GetString(-1530333589));
        AddMechanism(table, StringPool.GetString(-1530333570), isAllowed: true, StringPool.GetString(-1530330860));
        AddMechanism(table, StringPool.GetString(-1530333558), isAllowed: true, StringPool.GetString(-1530333548));
        AddMechanism(table, StringPool.GetString(-1530330335), isAllowed: false, StringPool.GetString(-1530333521));
        AddMechanism(table, StringPool.GetString(-1530333534), isAllowed: true, StringPool.GetString(-1530330827));
        AddMechanism(table, StringPool.GetString(-1530333518), isAllowed: true, StringPool.GetString(-1530333501));
        AddMechanism(table, StringPool.GetString(-1530330318), isAllowed: false, StringPool.GetString(-1530333482));
        AddMechanism(table, StringPool.GetString(-1530333463), isAllowed: true, StringPool.GetString(-1530333446));
        AddMechanism(table, StringPool.GetString(-1530330174), isAllowed: false, StringPool.GetString(-1530330912));
        AddMechanism(table, StringPool.GetString(-1530333427), isAllowed: false, StringPool.GetString(-1530333411));
        AddMechanism(table, StringPool.GetString(-1530330125), isAllowed: false, StringPool.GetString(-1530330813));
        AddMechanism(table, StringPool.GetString(-1530330141), isAllowed: false, StringPool.GetString(-1530333424));
        AddMechanism(table, StringPool.GetString(-1530333397), isAllowed: false, StringPool.GetString(-1530333381));
        AddMechanism(table, StringPool.GetString(-1530316624), isAllowed: true, StringPool.GetString(-1530333362), StringPool.GetString(-1530333375), StringPool.GetString(-1530333354));
        mechanisms = table;
    }

    /// <summary>
    /// Returns true when any stored description equals name exactly. Descriptions are not indexed,
    /// so it walks every entry one by one; no match gives false.
    /// </summary>
    public static bool ContainsName(string name)
    {
        NameFilter filter = new NameFilter();
        filter.name = name;
        return Enumerable.Any(MechanismTable.mechanisms, filter.MatchesName);
    }

    /// <summary>
    /// Looks up name as a key; on a hit it returns true along with the entry's description and
    /// flag.
    /// </summary>
    public static bool TryGetInfo(string name, out string description, out bool isAllowed)
    {
        // TryGetValue throws ArgumentNullException for a null name, so callers must pass a
        // non-null key.
        if (MechanismTable.mechanisms.TryGetValue(name, out var value))
        {
            description = value.Description;
            isAllowed = value.IsAllowed;
            return true;
        }
        // An unknown key yields no description but counts as allowed, so only keys listed with
        // isAllowed false are reported as disallowed.
        description = null;
        isAllowed = true;
        return false;
    }

    /// <summary>
    /// Single-key form that stores one entry under name; note that the description comes before the
    /// key in the argument order.
    /// </summary>
    private static void AddMechanism(this Dictionary<string, MechanismInfo> table, string description, bool isAllowed, string name)
    {
        table.Add(name, new MechanismInfo(description, isAllowed));
    }

    /// <summary>
    /// Builds one value and stores it under every key in names, in order. An empty array adds
    /// nothing, and a duplicate key throws part-way through, after the earlier keys were already
    /// added.
    /// </summary>
    private static void AddMechanism(this Dictionary<string, MechanismInfo> table, string description, bool isAllowed, params string[] names)
    {
        MechanismInfo info = new MechanismInfo(description, isAllowed);
        for (int index = 0; index < names.Length; index++)
        {
            string name = names[index];
            table.Add(name, info);
        }
    }
}
