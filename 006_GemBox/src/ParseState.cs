/// <summary>
/// Holds a mutable depth counter and an open flag, each changed only through its setter.
/// </summary>
internal sealed class ParseState
{
	private int depth;
	private bool isOpen;

	public ParseState() {
	}

	public int GetDepth() {
		return this.depth;
	}

	public void SetDepth(int value) {
		this.depth = value;
	}

	public bool GetIsOpen() {
		return this.isOpen;
	}

	public void SetIsOpen(bool value) {
		this.isOpen = value;
	}
}
