internal sealed partial class AnchoredElement : SpecialRun {
	/// <summary>
	/// Keeps the given string as is, and GetText returns it.
	/// </summary>
	public AnchoredElement(string colorantName) => bjil = colorantName;
	public string GetText() => bjil;
}
