/*
 * A TnefProperty of kind StringNamed that carries a name alongside its id, data type and flags.
 * The static helpers compare a name case-insensitively against fixed sets and map it either to a
 * data type (string, binary or multiple string) or to a property-set GUID. A null or empty name
 * raises ArgumentException, and an unlisted one raises NotSupportedException. The shorter
 * constructor derives the data type from the name through ParseValueKind.
 */
using System;

sealed class NamedValue : TnefProperty
{
    private string name;

    /// <summary>
    /// An unrecognised name makes ParseValueKind throw before the base constructor runs.
    /// </summary>
    public NamedValue(ushort id, PropertyFlags flags, string name) : this(id, ParseValueKind(name), flags, name)
    {
    }

    public NamedValue(ushort id, PropertyDataType dataType, PropertyFlags flags, string name) : base(PropertyKind.StringNamed, id, dataType)
    {
        SetName(name);
        SetNestedObject(flags);
    }

    public string GetName2()
    {
        return name;
    }

    private void SetName(string value)
    {
        name = value;
    }

    public override string ToString()
    {
        // Shows the name after a fixed prefix, with every occurrence of one substring removed,
        // since Replace with a null replacement deletes matches.
        return StringPool.GetString(-1530328597) + GetName2().Replace(StringPool.GetString(-1530270524), null);
    }

    public static PropertyDataType ParseValueKind(string name)
    {
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException(StringPool.GetString(-1530293606), StringPool.GetString(-1530328583));

        if (name.Equals(StringPool.GetString(-1530325492), StringComparison.OrdinalIgnoreCase) ||
            name.Equals(StringPool.GetString(-1530325473), StringComparison.OrdinalIgnoreCase) ||
            name.Equals(StringPool.GetString(-1530325467), StringComparison.OrdinalIgnoreCase) ||
            name.Equals(StringPool.GetString(-1530319139), StringComparison.OrdinalIgnoreCase) ||
            name.Equals(StringPool.GetString(-1530325455), StringComparison.OrdinalIgnoreCase))
            return PropertyDataType.String;

        if (name.Equals(StringPool.GetString(-1530325424), StringComparison.OrdinalIgnoreCase))
            return PropertyDataType.Binary;

        if (name.Equals(StringPool.GetString(-1530315365), StringComparison.OrdinalIgnoreCase))
            return PropertyDataType.MultipleString;

        throw new NotSupportedException(StringPool.GetString(-1530328597) + name + StringPool.GetString(-1530327603));
    }

    /// <summary>
    /// Accepts fewer names than ParseValueKind. The multiple-string name maps to PublicStrings and
    /// the first four string names map to InternetHeaders. The fifth string name and the binary
    /// name, both valid in ParseValueKind, throw here.
    /// </summary>
    public static Guid ParseTypeGuid(string name)
    {
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException(StringPool.GetString(-1530293606), StringPool.GetString(-1530325384));

        if (name.Equals(StringPool.GetString(-1530315365), StringComparison.OrdinalIgnoreCase))
            return PropertySetIds.PublicStrings;

        if (name.Equals(StringPool.GetString(-1530325492), StringComparison.OrdinalIgnoreCase) ||
            name.Equals(StringPool.GetString(-1530325473), StringComparison.OrdinalIgnoreCase) ||
            name.Equals(StringPool.GetString(-1530325467), StringComparison.OrdinalIgnoreCase) ||
            name.Equals(StringPool.GetString(-1530319139), StringComparison.OrdinalIgnoreCase))
            return PropertySetIds.InternetHeaders;

        throw new NotSupportedException(StringPool.GetString(-1530328597) + name + StringPool.GetString(-1530327603));
    }
}
