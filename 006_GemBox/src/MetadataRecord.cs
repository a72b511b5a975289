#nullable enable

/// <summary>
/// Plain holder; every value starts null and each setter accepts null.
/// </summary>
internal sealed class MetadataRecord
{
	#region Constructors

	public MetadataRecord()
	{
	}

	#endregion
	#region Properties

	private string? _name;
	public string? GetName() => _name;
	public void SetName(string? a) => _name = a;

	private string? _category;
	public string? GetCategory() => _category;
	public void SetCategory(string? a) => _category = a;

	private string? _source;
	public string? GetSource() => _source;
	public void SetSource(string? a) => _source = a;

	private string? _owner;
	public string? GetOwner() => _owner;
	public void SetOwner(string? a) => _owner = a;

	private string? _version;
	public string? GetVersion() => _version;
	public void SetVersion(string? a) => _version = a;

	private string? _note;
	public string? GetNote() => _note;
	public void SetNote(string? a) => _note = a;

	#endregion
}
