/*
 * Exception that carries a RequirementWrapper parent, a PdfArray and an index alongside the
 * message and operand passed to ObjectException. Its help-link provider is that stored parent.
 */
using System.Diagnostics;

internal sealed class FontEntry : ObjectException
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly RequirementWrapper parent;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfArray info;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int index;

    internal FontEntry(string message, RequirementWrapper parent, PdfArray info, int index, Operand operand)
        : base(message, operand)
    {
        this.parent = parent;
        this.info = info;
        this.index = index;
    }

    internal RequirementWrapper GetParent() => this.parent;

    public PdfArray GetInfo() => info;

    public int GetIndex() => index;

    [global::System.Runtime.CompilerServices.SpecialName]
    private protected override HelpLinkProvider GetHelpLinkProvider() => GetParent();
}
