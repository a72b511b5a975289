#nullable enable

internal sealed class MetadataRecord
{
	#region Constructors

	/// <summary>
	/// Every field starts null, and each one is set on its own.
	/// </summary>
	public MetadataRecord()
	{
	}

	#endregion
	#region Properties

	/// <summary>
	/// Six independent nullable text fields follow, each with a plain getter and setter; none of
	/// them is validated.
	/// </summary>
	private string? _name;
	public string? GetName() => _name;
	public void SetName(string? value) => _name = value;

	private string? _category;
	public string? GetCategory() => _category;
	public void SetCategory(string? value) => _category = value;

	private string? _source;
	public string? GetSource() => _source;
	public void SetSource(string? value) => _source = value;

	private string? _owner;
	public string? GetOwner() => _owner;
	public void SetOwner(string? value) => _owner = value;

	private string? _version;
	public string? GetVersion() => _version;
	public void SetVersion(string? value) => _version = value;

	private string? _note;
	public string? GetNote() => _note;
	public void SetNote(string? value) => _note = value;

	#endregion
}
