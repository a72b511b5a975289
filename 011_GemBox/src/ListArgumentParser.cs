/// <summary>
/// Reads a space-separated value for four properties. If TryDispatchKeyword handles the value,
/// nothing else runs. Otherwise each part must be one particular keyword string or a number with
/// unit that TryParseDoubleWithUnit accepts, and any invalid part or a fifth part abandons the
/// whole value. Up to four accepted parts go to DistributeValues.
/// </summary>
internal static class ListArgumentParser {
    private static readonly string[] PropertyNames = new string[]{StringTable.GetString(-1060913580), StringTable.GetString(-1060913591), StringTable.GetString(-1060913645), StringTable.GetString(-1060913537)};
    private static bool IsValidValue(string value) {
        double number;
        string unit;
        return value == StringTable.GetString(-1060669550) || TokenParser.TryParseDoubleWithUnit(value, out number, out unit);
    }
    public static void ReadNumericList(string value, PropertySet2 properties, ConfigContext context) {
        if (TokenParser.TryDispatchKeyword(value, properties, PropertyNames, context)) {
            return;
        }
        System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>(4);
        foreach (string part in TokenParser.SplitBySpace(value)) {
            if (!IsValidValue(part) || values.Count == 4) {
                return;
            }
            values.Add(part);
        }
        TokenParser.DistributeValues(values, PropertyNames, properties, context);
    }
}
