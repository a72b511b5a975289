
internal readonly struct TokenEntry
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly ushort Code;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly string Text;

    public TokenEntry(ushort a, string b)
    {
        this.Code = a;
        this.Text = b;
    }
}
