/*
 * An RTF token that holds literal text. Its kind is Text, and Content and ToString both return the
 * stored string unchanged, even when it is null.
 */
using System;
using System.Diagnostics;

internal sealed class PlainTextContent : RtfToken
{
	#region Constructors

    public PlainTextContent(String text) : base() { this.text = text; }
    #endregion
	#region PublicMethods

    public String GetText() { return this.text; }
	#endregion
	#region PublicOverrideMethods

    [global::System.Runtime.CompilerServices.SpecialName]
	public override RtfTokenKind ContentKind() { return RtfTokenKind.Text; }

    [global::System.Runtime.CompilerServices.SpecialName]
    public sealed override String Content() { return this.GetText(); }

    public override String ToString() { return this.GetText(); }
    #endregion
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly String text;
    #endregion
}
