/*
 * Struct view over an hne value that exposes a prefix, a subfamily and a name. ToString joins
 * them, and the implicit string conversion yields only the name.
 */
using System.Diagnostics;

internal struct NameRecord {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly hne source;

    internal NameRecord(hne source) => this.source = source;

    public string GetSubfamily() => this.source.boho();
    public string GetName() => this.source.bohp();
    public string GetPrefix() => this.source.bohq();

    /// <summary>
    /// A prefix or subfamily that is null or empty is left out, so a record with only a name prints
    /// just the name.
    /// </summary>
    public override string ToString() {
        var text = string.IsNullOrEmpty(this.GetPrefix())
            ? string.Empty
            : StringTable.bvwc(-1060878737) + this.GetPrefix() + StringTable.bvwc(-1060649552);

        text += string.IsNullOrEmpty(this.GetSubfamily()) ? string.Empty : this.GetSubfamily() + StringTable.bvwc(-1060707658);

        return text + this.GetName();
    }

    public static implicit operator string(NameRecord record) => record.GetName();
}
