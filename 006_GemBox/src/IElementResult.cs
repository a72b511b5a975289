/*
 * Abstract holder for a style's naming data and a Style value, with Apply left to subclasses.
 * GetName falls back to the base name when no name is set.
 */
using GemBox.Document;

#nullable restore

internal abstract class IElementResult
{
	private string? name;
	private string? displayName;

	private string? baseName;

	private string? parentName;
	private string? nextStyleName;
	private Style? format;

	public abstract void Apply();

	protected IElementResult() { }

	public string? GetDisplayName() => displayName;
	public void SetDisplayName(string? value) => displayName = value;

	public string? GetBaseName() => baseName;
	public void SetBaseName(string? value) => baseName = value;

	public string? GetName() => name ?? GetBaseName();
	public void SetName(string? value) => name = value;

	public string? GetParentName() => parentName;
	public void SetParentName(string? value) => parentName = value;

	public string? GetNextStyleName() => nextStyleName;
	public void SetNextStyleName(string? value) => nextStyleName = value;

	public Style? GetFormat() => format;
	public void SetFormat(Style? value) => format = value;

	/// <summary>
	/// Returns the base name if no document style already has it; otherwise it appends 0, 1, 2 and
	/// so on until a name is free, so with Heading and Heading0 taken the result is Heading1. A
	/// null base name gives null.
	/// </summary>
	public string? GenerateUniqueName(DocumentModel documentModel)
	{
		if (GetBaseName() is null)
			return null;

		var result = GetBaseName();
		int i = 0;
		while (documentModel.Styles.Contains(result))
		{
			result = GetBaseName() + i.ToString();
			i++;
		}

		return result;
	}
}
