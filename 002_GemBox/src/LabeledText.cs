/*
 * An exception that carries a message plus a separate label, which Label returns unchanged.
 */
using System.Diagnostics;

internal sealed class LabeledText : RemoteSigningException
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string label;

	public LabeledText(string message, string label) : base(message)
	{
		this.label = label;
	}

	public string Label() => label;
}
