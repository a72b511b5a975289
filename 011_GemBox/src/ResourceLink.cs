/// <summary>
/// Immutable holder that pairs a ResourceReference with five strings. Each value is set once by the
/// constructor and returned unchanged by its getter. Nothing is validated, so any string may be
/// null or empty as passed in.
/// </summary>
internal sealed class ResourceLink {

	private readonly ResourceReference reference;

	private readonly string nameText;

	private readonly string typeText;

	private readonly string pathText;

	private readonly string keyText;

	private readonly string valueText;

	public ResourceLink(ResourceReference reference, string nameText, string typeText, string pathText, string keyText, string valueText) {
		this.reference = reference;
		this.nameText = nameText;
		this.typeText = typeText;
		this.pathText = pathText;
		this.keyText = keyText;
		this.valueText = valueText;
	}

	public ResourceReference GetReference() => reference;

	public string GetNameText() => nameText;

	public string GetTypeText() => typeText;

	public string GetPathText() => pathText;

	public string GetKeyText() => keyText;

	public string GetValueText() => valueText;
}
