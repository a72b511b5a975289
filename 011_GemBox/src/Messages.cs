/// <summary>
/// Builds message strings by fetching a format template from StringTable by a fixed id and passing
/// the arguments to RangeFormatter.Format. The methods differ only in which template they use and
/// in the arguments they pass, one or two values or a URI.
/// </summary>
internal sealed class Messages : RangeFormatter {
    public Messages() {
    }

    public static string FormatNumber(int a) {
        return RangeFormatter.Format(StringTable.GetString(-1061016958), new object[] { a });
    }

    public static string FormatText(string a) {
        return RangeFormatter.Format(StringTable.GetString(-1061016895), new object[] { a });
    }

    public static string FormatLabel(string a) {
        return RangeFormatter.Format(StringTable.GetString(-1061016987), new object[] { a });
    }

    public static string FormatValue(string a) {
        return RangeFormatter.Format(StringTable.GetString(-1061016642), new object[] { a });
    }

    /// <summary>
    /// Both arguments go into the array in the order a, b, so a fills the first argument position
    /// of the template and b the second.
    /// </summary>
    public static string FormatPair(string a, string b) {
        return RangeFormatter.Format(StringTable.GetString(-1061016602), new object[] { a, b });
    }

    public static string FormatUri(System.Uri a) {
        return RangeFormatter.Format(StringTable.GetString(-1061016772), new object[] { a });
    }

    public static string FormatPath(string a) {
        return RangeFormatter.Format(StringTable.GetString(-1061016415), new object[] { a });
    }

    /// <summary>
    /// Passes the URI's ToString text instead of the Uri object that FormatUri passes, so the
    /// template receives a string.
    /// </summary>
    public static string FormatUriString(System.Uri a) {
        return RangeFormatter.Format(StringTable.GetString(-1061016419), new object[] { a.ToString() });
    }

    /// <summary>
    /// Like FormatUriString, this converts the URI to text before formatting, but it uses its own
    /// template id.
    /// </summary>
    public static string FormatUrl(System.Uri a) {
        return RangeFormatter.Format(StringTable.GetString(-1061016566), new object[] { a.ToString() });
    }
}
