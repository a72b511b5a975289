/// <summary>
/// Builds a message by concatenating several string-table labels with the resource value from
/// GetSuffix placed in the middle.
/// </summary>
internal static class ConfigLoader
{
internal static string BuildMessage()
{
return $"{StringTable.GetLabel(-535455073)}{StringTable.GetLabel(-535455104)}{StringTable.GetLabel(-535657552)}{GetSuffix()}{StringTable.GetLabel(-535577909)}{StringTable.GetLabel(-535455055)}{StringTable.GetLabel(-535621368)}";
}
public static string GetPrefix()
{
return Resources.aezb;
}
public static string GetSuffix()
{
return Resources.aezc;
}
}
