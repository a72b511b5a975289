/// <summary>
/// Holds one string; GetParent returns a new TextContent2 carrying the same text.
/// </summary>
internal sealed class TextContent2 : NodeGroup
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string text;

	public TextContent2(string text) =>
		this.text = text;

	public string GetText() => this.text;

	public override INode2 GetParent() => new TextContent2(this.GetText());
}
