/// <summary>
/// Two fixed string sequences read from the string table at type initialisation, holding two and
/// three entries.
/// </summary>
internal static class StringTables {
    public static readonly System.Collections.Generic.IEnumerable<string> FirstGroup = new[] { StringTable.GetLabel(-535587977), StringTable.GetLabel(-535588203) };
    public static readonly System.Collections.Generic.IEnumerable<string> SecondGroup = new[] { StringTable.GetLabel(-535588173), StringTable.GetLabel(-535588179), StringTable.GetLabel(-535588185) };
}
