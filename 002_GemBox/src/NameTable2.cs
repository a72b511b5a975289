/// <summary>
/// Maps key strings to a name and an optional flag, using a dictionary built once in the static
/// constructor that compares keys ordinally. TryGetInfo looks up a key directly, while HasName
/// scans every entry for a matching name. Each registration passes the name first and the key or
/// keys last, so the dictionary is keyed by the final argument. A call with a key array stores the
/// same name and flag under each of its keys.
/// </summary>
internal static class NameTable2 {
    private static readonly System.Collections.Generic.Dictionary<string, NameTable2.Entry2> entries;
    static NameTable2() {
        // Ordinal comparison makes lookups case-sensitive and independent of culture, so a key
        // must match character for character.
        System.Collections.Generic.Dictionary<string, NameTable2.Entry2> map = new System.Collections.Generic.Dictionary<string, NameTable2.Entry2>((System.Collections.Generic.IEqualityComparer<string>)System.StringComparer.Ordinal);
        // Every resolved key must be distinct across all 56 calls. Dictionary.Add throws on a
        // duplicate, which would make the static constructor fail, and every later use of the type
        // would then throw TypeInitializationException.
        Register(map, ResourceStrings.ResolveString(1898177906), false, ResourceStrings.ResolveString(1898177952));
        Register(map, ResourceStrings.ResolveString(1898178004), false, ResourceStrings.ResolveString(1898158602));
        Register(map, ResourceStrings.ResolveString(1898158654), false, ResourceStrings.ResolveString(1898158661));
        Register(map, ResourceStrings.ResolveString(1898158713), false, ResourceStrings.ResolveString(1898158720));
        // This is the first call with a key array. Both keys get the same name and flag, so
        // TryGetInfo answers the same for either one.
        Register(map, ResourceStrings.ResolveString(1898158772), true, new string[]{ResourceStrings.ResolveString(1898158813), ResourceStrings.ResolveString(1898158800)});
        // This registration and the next four mark their names as not optional.
        Register(map, ResourceStrings.ResolveString(1898158795), false, ResourceStrings.ResolveString(1898158851));
        Register(map, ResourceStrings.ResolveString(1898158903), false, ResourceStrings.ResolveString(1898158954));
        Register(map, ResourceStrings.ResolveString(1898159006), false, ResourceStrings.ResolveString(1898159019));
        Register(map, ResourceStrings.ResolveString(1898159071), false, ResourceStrings.ResolveString(1898159079));
        Register(map, ResourceStrings.ResolveString(1898158107), false, ResourceStrings.ResolveString(1898158175));
        Register(map, ResourceStrings.ResolveString(1898158163), true, new string[]{ResourceStrings.ResolveString(1898158194), ResourceStrings.ResolveString(1898158181)});
        Register(map, ResourceStrings.ResolveString(1898158232), false, ResourceStrings.ResolveString(1898158280));
        Register(map, ResourceStrings.ResolveString(1898158332), false, ResourceStrings.ResolveString(1898158384));
        Register(map, ResourceStrings.ResolveString(1898158372), false, ResourceStrings.ResolveString(1898158489));
        Register(map, ResourceStrings.ResolveString(1898158477), false, ResourceStrings.ResolveString(1898158542));
        Register(map, ResourceStrings.ResolveString(1898158530), false, ResourceStrings.ResolveString(1898159623));
        Register(map, ResourceStrings.ResolveString(1898159675), false, ResourceStrings.ResolveString(1898159737));
        // Three keys share one optional name here. Each array call adds one dictionary entry per
        // key, so the map ends with 65 keys from 56 calls.
        Register(map, ResourceStrings.ResolveString(1898159725), true, new string[]{ResourceStrings.ResolveString(1898159753), ResourceStrings.ResolveString(1898159804), ResourceStrings.ResolveString(1898159799)});
        Register(map, ResourceStrings.ResolveString(1898159786), false, ResourceStrings.ResolveString(1898159815));
        // This registration and the next one are optional entries with a single key each.
        Register(map, ResourceStrings.ResolveString(1898159866), true, ResourceStrings.ResolveString(1898159899));
        Register(map, ResourceStrings.ResolveString(1898159886), true, ResourceStrings.ResolveString(1898159918));
        Register(map, ResourceStrings.ResolveString(1898159905), false, ResourceStrings.ResolveString(1898159991));
        Register(map, ResourceStrings.ResolveString(1898159978), false, ResourceStrings.ResolveString(1898160049));
        Register(map, ResourceStrings.ResolveString(1898160036), false, ResourceStrings.ResolveString(1898160113));
        Register(map, ResourceStrings.ResolveString(1898160100), false, ResourceStrings.ResolveString(1898159146));
        Register(map, ResourceStrings.ResolveString(1898159197), false, ResourceStrings.ResolveString(1898159211));
        Register(map, ResourceStrings.ResolveString(1898159262), false, ResourceStrings.ResolveString(1898159325));
        // This registration and the eight after it are all optional, including one that puts its
        // name under two keys.
        Register(map, ResourceStrings.ResolveString(1898159312), true, ResourceStrings.ResolveString(1898159358));
        Register(map, ResourceStrings.ResolveString(1898159345), true, ResourceStrings.ResolveString(1898159384));
        Register(map, ResourceStrings.ResolveString(1898159372), true, ResourceStrings.ResolveString(1898159415));
        Register(map, ResourceStrings.ResolveString(1898319906), true, ResourceStrings.ResolveString(1898159403));
        Register(map, ResourceStrings.ResolveString(1898159454), true, new string[]{ResourceStrings.ResolveString(1898159438), ResourceStrings.ResolveString(1898159425)});
        Register(map, ResourceStrings.ResolveString(1898159477), true, ResourceStrings.ResolveString(1898159460));
        Register(map, ResourceStrings.ResolveString(1898159519), true, ResourceStrings.ResolveString(1898159502));
        Register(map, ResourceStrings.ResolveString(1898159489), true, ResourceStrings.ResolveString(1898159536));
        Register(map, ResourceStrings.ResolveString(1898159531), true, ResourceStrings.ResolveString(1898159563));
        // From here the flags mix again, and two of the following calls each spread one
        // non-optional name over two keys.
        Register(map, ResourceStrings.ResolveString(1898405059), false, ResourceStrings.ResolveString(1898285365));
        Register(map, ResourceStrings.ResolveString(1898423601), false, new string[]{ResourceStrings.ResolveString(1898285352), ResourceStrings.ResolveString(1898285347)});
        Register(map, ResourceStrings.ResolveString(1898423846), false, ResourceStrings.ResolveString(1898285399));
        Register(map, ResourceStrings.ResolveString(1898425771), true, ResourceStrings.ResolveString(1898159614));
        Register(map, ResourceStrings.ResolveString(1898403108), false, new string[]{ResourceStrings.ResolveString(1898285386), ResourceStrings.ResolveString(1898285437)});
        Register(map, ResourceStrings.ResolveString(1898298854), false, ResourceStrings.ResolveString(1898159601));
        Register(map, ResourceStrings.ResolveString(1898159588), true, ResourceStrings.ResolveString(1898156565));
        Register(map, ResourceStrings.ResolveString(1898319892), true, ResourceStrings.ResolveString(1898156552));
        Register(map, ResourceStrings.ResolveString(1898295849), true, ResourceStrings.ResolveString(1898156547));
        Register(map, ResourceStrings.ResolveString(1898156598), false, ResourceStrings.ResolveString(1898156583));
        Register(map, ResourceStrings.ResolveString(1898156634), true, ResourceStrings.ResolveString(1898156618));
        Register(map, ResourceStrings.ResolveString(1898156669), true, ResourceStrings.ResolveString(1898156654));
        Register(map, ResourceStrings.ResolveString(1898156641), false, ResourceStrings.ResolveString(1898156689));
        Register(map, ResourceStrings.ResolveString(1898156676), true, ResourceStrings.ResolveString(1898156725));
        Register(map, ResourceStrings.ResolveString(1898156712), false, ResourceStrings.ResolveString(1898156761));
        Register(map, ResourceStrings.ResolveString(1898156748), false, ResourceStrings.ResolveString(1898156796));
        Register(map, ResourceStrings.ResolveString(1898156791), false, ResourceStrings.ResolveString(1898156829));
        Register(map, ResourceStrings.ResolveString(1898156816), false, ResourceStrings.ResolveString(1898156800));
        Register(map, ResourceStrings.ResolveString(1898156859), false, ResourceStrings.ResolveString(1898156843));
        // The last call shares one optional name across three keys.
        Register(map, ResourceStrings.ResolveString(1898156894), true, new string[]{ResourceStrings.ResolveString(1898156875), ResourceStrings.ResolveString(1898156926), ResourceStrings.ResolveString(1898156915)});
        // The field is assigned only after every registration has succeeded, so no reader sees a
        // partly filled table. No shown code writes to it afterwards.
        entries = map;
    }
    public static bool HasName(string name) {
        // HasName compares names, not keys, through a linear scan over all entries, and it stops
        // at the first match. A name stored under several keys is found through whichever of its
        // entries comes first.
        NameTable2.NameFilter filter = new NameTable2.NameFilter();
        filter.Name = name;
        return System.Linq.Enumerable.Any<System.Collections.Generic.KeyValuePair<string, NameTable2.Entry2>>(entries, new System.Func<System.Collections.Generic.KeyValuePair<string, NameTable2.Entry2>, bool>(filter.Matches));
    }
    /// <summary>
    /// The key must not be null, because Dictionary.TryGetValue throws ArgumentNullException for a
    /// null key.
    /// </summary>
    public static bool TryGetInfo(string key, out string name, out bool isOptional) {
        NameTable2.Entry2 entry;
        if (entries.TryGetValue(key, out entry)) {
            name = entry.name;
            isOptional = entry.isOptional;
            return true;
        }
        // On a miss, the name is null and isOptional is reported as true, not false.
        name = null;
        isOptional = true;
        return false;
    }
    private static void Register(this System.Collections.Generic.Dictionary<string, NameTable2.Entry2> map, string name, bool isOptional, string key) {
        map.Add(key, new NameTable2.Entry2(name, isOptional));
    }
    /// <summary>
    /// One Entry2 is built and added under every key in the array, so those keys carry the same
    /// name and flag. An empty array adds nothing.
    /// </summary>
    private static void Register(this System.Collections.Generic.Dictionary<string, NameTable2.Entry2> map, string name, bool isOptional, string[] keys) {
        NameTable2.Entry2 entry = new NameTable2.Entry2(name, isOptional);
        for (int i = 0; i < keys.Length; i++) {
            string key = keys[i];
            map.Add(key, entry);
        }
    }
    /// <summary>
    /// An immutable name and flag pair stored as the dictionary value. Being a struct, it is copied
    /// into each slot it is added to.
    /// </summary>
    private readonly struct Entry2 {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public readonly string name;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public readonly bool isOptional;
        public Entry2(string name, bool isOptional) {
            this.name = name;
            this.isOptional = isOptional;
        }
    }
    /// <summary>
    /// Holds the name for the predicate in HasName. Matches uses string equality, which is ordinal
    /// and case-sensitive.
    /// </summary>
    private sealed class NameFilter {
        public string Name;
        public NameFilter() {
        }
        internal bool Matches(System.Collections.Generic.KeyValuePair<string, NameTable2.Entry2> pair) {
            return pair.Value.name == Name;
        }
    }
}
