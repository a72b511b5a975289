
internal readonly struct TokenEntry
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly ushort Code;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly string Text;

    public TokenEntry(ushort code, string text)
    {
        this.Code = code;
        this.Text = text;
    }
}
