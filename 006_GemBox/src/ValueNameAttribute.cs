/*
 * Maps values to names declared as attributes on ByteSource fields. The static constructor reads
 * every ValueNameAttribute there into one shared dictionary, and a later duplicate value
 * overwrites an earlier name. Lookup returns the stored name or null; its code argument is cast
 * but does not affect the result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

/// <summary>
/// Several attributes may sit on one field, each adding its own value-name pair.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
internal sealed class ValueNameAttribute : Attribute {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<object, string> names;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly object value;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string name;

    static ValueNameAttribute() {
        names = new Dictionary<object, string>();
        foreach (var fi in typeof(ByteSource).GetFields())
            foreach (ValueNameAttribute a in fi.GetCustomAttributes<ValueNameAttribute>(false))
                names[a.GetValue()] = a.GetName();
    }

    public ValueNameAttribute(object value, string name) {
        this.value = value;
        this.name = name;
    }

    public object GetValue() {
        return value;
    }

    public string GetName() {
        return name;
    }

    public static string Lookup(CodeBase code, object value) {
        _ = (ushort) code;

        return
            names.TryGetValue(value, out var name)
                ? name
                : null;
    }
}
