/// <summary>
/// Immutable record of one scan step: a start and end value, an ImapStatus, text, and optionally a
/// terminal flag, a response code and a label. The four-argument constructor leaves those three at
/// false, the enum default and null. IsContinuation is true only when the status is
/// ImapStatus.Continue.
/// </summary>
internal sealed class ScanStep : IScanStep
{
	private readonly int start;
	private readonly int end;
	private readonly ImapStatus flow;
	private readonly bool terminal;
	private readonly ImapResponseCode scope;
	private readonly string label;
	private readonly string text;

	public ScanStep(int start, int end, ImapStatus flow, string text)
	{
		this.start = start;
		this.end = end;
		this.flow = flow;
		this.text = text;
	}

	public ScanStep(int start, int end, ImapStatus flow, bool terminal, ImapResponseCode scope, string label, string text) : this(start, end, flow, text)
	{
		this.terminal = terminal;
		this.scope = scope;
		this.label = label;
	}

	public int GetStart() => start;

	public int GetEnd() => end;

	public ImapStatus GetFlow() => flow;

	public bool IsTerminal() => terminal;

	public ImapResponseCode GetScope() => scope;

	public string GetLabel() => label;

	public string GetText() => text;

	bool IScanStep.IsContinuation() => GetFlow() == ImapStatus.Continue;
}
