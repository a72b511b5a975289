/// <summary>
/// Maps lookup keys to a name and a flag. The table is built once in the static constructor from
/// string-table labels and is only read afterwards. Each Register call stores one name and flag
/// under one or more keys. TryGetEntry looks a key up directly, while ContainsValueName searches
/// the stored names instead. Keys are matched ordinally, character by character, with no case
/// folding or culture rules.
/// </summary>
internal static class FunctionNameRegistry {
    /// <summary>
    /// Only the static constructor assigns this field, so after the type is initialized the table
    /// is only read.
    /// </summary>
    readonly static System.Collections.Generic.Dictionary<string, RegistryEntry> entries;
    static FunctionNameRegistry() {
        // With ordinal comparison, keys that differ only in letter case are different keys.
        var table = new System.Collections.Generic.Dictionary<string, RegistryEntry>(System.StringComparer.Ordinal);

        // Each call passes the label for the name, then the flag, then one or more key labels.
        // With a single key, the non-params overload binds. Dictionary.Add throws
        // ArgumentException for a key already present, so a repeated key would fail the static
        // constructor and make every later use of the class throw TypeInitializationException.
        table.Register(StringTable.GetLabel(-535493307), false, StringTable.GetLabel(-535493453));
        table.Register(StringTable.GetLabel(-535493457), false, StringTable.GetLabel(-535493603));
        table.Register(StringTable.GetLabel(-535493623), false, StringTable.GetLabel(-535493552));
        table.Register(StringTable.GetLabel(-535493556), false, StringTable.GetLabel(-535492717));
        // When several keys are given, all of them map to the same name and flag.
        table.Register(StringTable.GetLabel(-535492721), true, StringTable.GetLabel(-535492696), StringTable.GetLabel(-535492701));
        table.Register(StringTable.GetLabel(-535492642), false, StringTable.GetLabel(-535492842));
        table.Register(StringTable.GetLabel(-535492862), false, StringTable.GetLabel(-535492739));
        table.Register(StringTable.GetLabel(-535492759), false, StringTable.GetLabel(-535492930));
        table.Register(StringTable.GetLabel(-535492950), false, StringTable.GetLabel(-535492878));
        table.Register(StringTable.GetLabel(-535492882), false, StringTable.GetLabel(-535493078));
        table.Register(StringTable.GetLabel(-535493082), true, StringTable.GetLabel(-535493051), StringTable.GetLabel(-535493008));
        table.Register(StringTable.GetLabel(-535493013), false, StringTable.GetLabel(-535492133));
        table.Register(StringTable.GetLabel(-535492137), false, StringTable.GetLabel(-535492349));
        table.Register(StringTable.GetLabel(-535492289), false, StringTable.GetLabel(-535492244));
        table.Register(StringTable.GetLabel(-535492456), false, StringTable.GetLabel(-535492391));
        table.Register(StringTable.GetLabel(-535492395), false, StringTable.GetLabel(-535492590));
        table.Register(StringTable.GetLabel(-535492594), false, StringTable.GetLabel(-535492532));
        table.Register(StringTable.GetLabel(-535492488), true, StringTable.GetLabel(-535491684), StringTable.GetLabel(-535491689), StringTable.GetLabel(-535491710));
        table.Register(StringTable.GetLabel(-535491651), false, StringTable.GetLabel(-535491630));
        table.Register(StringTable.GetLabel(-535491635), true, StringTable.GetLabel(-535491602));
        table.Register(StringTable.GetLabel(-535491815), true, StringTable.GetLabel(-535491783));
        table.Register(StringTable.GetLabel(-535491788), false, StringTable.GetLabel(-535491774));
        table.Register(StringTable.GetLabel(-535491715), false, StringTable.GetLabel(-535491964));
        table.Register(StringTable.GetLabel(-535491905), false, StringTable.GetLabel(-535491900));
        table.Register(StringTable.GetLabel(-535491841), false, StringTable.GetLabel(-535492035));
        table.Register(StringTable.GetLabel(-535492056), false, StringTable.GetLabel(-535491970));
        table.Register(StringTable.GetLabel(-535491991), false, StringTable.GetLabel(-535491160));

        table.Register(StringTable.GetLabel(-535491165), true, StringTable.GetLabel(-535491127));
        table.Register(StringTable.GetLabel(-535491132), true, StringTable.GetLabel(-535491093));
        table.Register(StringTable.GetLabel(-535491097), true, StringTable.GetLabel(-535491326));
        table.Register(StringTable.GetLabel(-535792203), true, StringTable.GetLabel(-535491266));
        table.Register(StringTable.GetLabel(-535491287), true, StringTable.GetLabel(-535491239), StringTable.GetLabel(-535491244));
        table.Register(StringTable.GetLabel(-535491264), true, StringTable.GetLabel(-535491201));
        table.Register(StringTable.GetLabel(-535491222), true, StringTable.GetLabel(-535491431));
        table.Register(StringTable.GetLabel(-535491436), true, StringTable.GetLabel(-535491453));
        table.Register(StringTable.GetLabel(-535491394), true, StringTable.GetLabel(-535491362));
        table.Register(StringTable.GetLabel(-535588256), false, StringTable.GetLabel(-535757977));
        table.Register(StringTable.GetLabel(-535589410), false, StringTable.GetLabel(-535758190), StringTable.GetLabel(-535758195));
        table.Register(StringTable.GetLabel(-535590709), false, StringTable.GetLabel(-535758151));
        table.Register(StringTable.GetLabel(-535591608), true, StringTable.GetLabel(-535491383));
        table.Register(StringTable.GetLabel(-535585335), false, StringTable.GetLabel(-535758156), StringTable.GetLabel(-535758161));
        table.Register(StringTable.GetLabel(-535359676), false, StringTable.GetLabel(-535491388));
        table.Register(StringTable.GetLabel(-535491329), true, StringTable.GetLabel(-535491360));
        table.Register(StringTable.GetLabel(-535793041), true, StringTable.GetLabel(-535491557));
        table.Register(StringTable.GetLabel(-535716404), true, StringTable.GetLabel(-535491562));
        table.Register(StringTable.GetLabel(-535491583), false, StringTable.GetLabel(-535491534));
        table.Register(StringTable.GetLabel(-535491539), true, StringTable.GetLabel(-535491491));
        table.Register(StringTable.GetLabel(-535491512), true, StringTable.GetLabel(-535491463));
        table.Register(StringTable.GetLabel(-535491468), false, StringTable.GetLabel(-535491484));

        table.Register(StringTable.GetLabel(-535490657), true, StringTable.GetLabel(-535490688));
        table.Register(StringTable.GetLabel(-535490629), false, StringTable.GetLabel(-535490644));
        table.Register(StringTable.GetLabel(-535490649), false, StringTable.GetLabel(-535490601));
        table.Register(StringTable.GetLabel(-535490622), false, StringTable.GetLabel(-535490584));
        table.Register(StringTable.GetLabel(-535490589), false, StringTable.GetLabel(-535490797));
        table.Register(StringTable.GetLabel(-535490802), false, StringTable.GetLabel(-535490754));
        table.Register(StringTable.GetLabel(-535490775), true, StringTable.GetLabel(-535490722), StringTable.GetLabel(-535490743), StringTable.GetLabel(-535490746));

        // The table is assigned to the field only after every entry has been added.
        entries = table;
    }

    /// <summary>
    /// Scans every entry and compares its stored name with ordinal string equality; the keys are
    /// not consulted, so the cost grows with the number of entries.
    /// </summary>
    public static bool ContainsValueName(string name) {
        var target = name; 

        return System.Linq.Enumerable.Any(entries, entry => entry.Value.Name == target);
    }

    /// <summary>
    /// On a hit, returns the entry's name and flag. On a miss, name is null and flag is true, so a
    /// caller that ignores the return value reads a missing key as flagged. A null key makes
    /// TryGetValue throw ArgumentNullException.
    /// </summary>
    public static bool TryGetEntry(string key, out string name, out bool flag) {
        RegistryEntry entry;
        if (entries.TryGetValue(key, out entry)) {
            name = entry.Name;
            flag = entry.Flag;
            return true;
        } else {
            name = null;
            flag = true;
            return false;
        }
    }

    /// <summary>
    /// This is the single-key form, chosen when exactly one key string is passed.
    /// </summary>
    static void Register(this System.Collections.Generic.Dictionary<string, RegistryEntry> table, string name, bool flag, string key) {
        table.Add(key, new RegistryEntry(name, flag));
    }

    /// <summary>
    /// One RegistryEntry is built and stored under each key, and an empty keys array adds nothing.
    /// </summary>
    static void Register(this System.Collections.Generic.Dictionary<string, RegistryEntry> table, string name, bool flag, params string[] keys) {
        var entry = new RegistryEntry(name, flag);
        foreach (var key in keys)
            table.Add(key, entry);
    }


    [System.Diagnostics.Conditional("DEBUG")]
    static void ValidateName(string name) {
    }

    #region Nested Types
    /// <summary>
    /// An immutable name and flag pair; as a struct, each dictionary slot holds its own copy.
    /// </summary>
    readonly struct RegistryEntry {
        [System.Diagnostics.DebuggerBrowsable(
				System.Diagnostics.DebuggerBrowsableState.Never)] public readonly string Name;
        [System.Diagnostics.DebuggerBrowsable(
				System.Diagnostics.DebuggerBrowsableState.Never)] public readonly bool Flag;

        public RegistryEntry(string name, bool flag) {
            this.Name = name;
            this.Flag = flag;
        }

    }
    #endregion
}
