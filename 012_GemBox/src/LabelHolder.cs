/// <summary>
/// Resource that keeps the name given at construction and returns it unchanged.
/// </summary>
sealed class LabelHolder:ResourceBase {
	private readonly string text;

	internal LabelHolder(string name){
		this.text=name;
	}

	public string GetText() => this.text;
}
