/*
 * Maps each Standard14Font value except None by its converted name, built once at type load;
 * lookups are case-sensitive, and duplicate names would make initialization fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class KindLookup {
    static readonly Dictionary<string, Standard14Font> kindsByName = Enum.GetValues(typeof(Standard14Font)).Cast<Standard14Font>().Where(static kind => kind != Standard14Font.None).ToDictionary(static kind => EnumConverter.aqzf(kind).ToString());
    public static bool TryGetKind(string name, out Standard14Font kind) {
        return kindsByName.TryGetValue(name, out kind);
    }
}
