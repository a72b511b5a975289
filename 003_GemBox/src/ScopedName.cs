/// <summary>
/// A value key for a defined name within a scope, which is a workbook or a worksheet. Names compare
/// case-insensitively and scopes by reference. The hash combines both in the same way, so the key
/// works for dictionary lookups. WithName and WithScope return changed copies and leave the
/// original as it is.
/// </summary>
internal struct ScopedName : System.IEquatable<ScopedName>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string name;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly object scope;

    public ScopedName(string name, object scope)
    {
        this.name = name;
        this.scope = scope;
    }

    public string GetName()
    {
        return name;
    }

    public object GetScope()
    {
        return scope;
    }

    public GemBox.Spreadsheet.ExcelFile GetScopeFile()
    {
        return scope as GemBox.Spreadsheet.ExcelFile;
    }

    public GemBox.Spreadsheet.ExcelWorksheet GetScopeWorksheet()
    {
        return scope as GemBox.Spreadsheet.ExcelWorksheet;
    }

    public GemBox.Spreadsheet.ExcelFile GetOwnerFile()
    {
        // A workbook scope is returned as is; a worksheet scope yields the worksheet's parent
        // workbook.
        return GetScopeFile() ?? GetScopeWorksheet().Parent;
    }

    public ScopedName WithName(string newName)
    {
        return new ScopedName(newName, scope);
    }

    public ScopedName WithScope(object newScope)
    {
        return new ScopedName(name, newScope);
    }

    public bool Equals(ScopedName other)
    {
        // Scopes use reference equality, so two distinct scope objects never match, even if their
        // own Equals would say they are equal.
        return string.Equals(name, other.name, System.StringComparison.OrdinalIgnoreCase) && scope == other.scope;
    }

    public override bool Equals(object obj)
    {
        if (obj is ScopedName)
        {
            ScopedName other = (ScopedName)obj;
            return Equals(other);
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Hashes the name with the same case-insensitive comparer used in Equals, so "Total" and
        // "TOTAL" hash alike.
        return HashBuilder.Combine(System.StringComparer.OrdinalIgnoreCase.GetHashCode(name), scope.GetHashCode());
    }

    public override string ToString()
    {
        // A worksheet-scoped name shows the worksheet's name; any other scope uses a fixed label.
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.GetLabel(-535514438), name, GetScopeWorksheet() != null ? GetScopeWorksheet().Name : StringTable.GetLabel(-535631816));
    }
}
