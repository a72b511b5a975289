/// <summary>
/// Holds a byte-order settings value and a document info, each with plain get and set methods;
/// Transform returns a new instance built by the private copy constructor, which copies the
/// settings value.
/// </summary>
internal sealed class CloneableSettings : ISelfTransform
{
	private ByteOrder settings;
	private DocumentInfo documentInfo;

	public CloneableSettings() { }

	private CloneableSettings(CloneableSettings other)
	{
		this.SetSettings(other.GetSettings());
	}

	public ByteOrder GetSettings()
	{
		return this.settings;
	}

	public void SetSettings(ByteOrder value)
	{
		this.settings = value;
	}

	public DocumentInfo GetDocumentInfo()
	{
		return this.documentInfo;
	}

	public void SetDocumentInfo(DocumentInfo value)
	{
		this.documentInfo = value;
	}

	public ISelfTransform Transform()
	{
		return new CloneableSettings(this);
	}
}
