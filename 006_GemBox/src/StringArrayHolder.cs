internal sealed class StringArrayHolder {
    private readonly string[] values;
    private StringArrayHolder(string[] values) {
        this.values = values;
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly StringArrayHolder Empty = new StringArrayHolder(System.Array.Empty<string>());
    /// <summary>
    /// Null and empty arrays both map to the shared Empty instance. Any other array is stored as
    /// given, so later changes to it show through GetValues.
    /// </summary>
    public static StringArrayHolder Create(string[] values) {
        if (values == null || values.Length == 0) {
            return Empty;
        }
        return new StringArrayHolder(values);
    }
    public string[] GetValues() {
        return values;
    }
}
