/// <summary>
/// Wraps a file path as a NameProvider whose Name is that same path, unchanged.
/// </summary>
internal sealed class FileLocation : NameProvider
{
	private readonly string filePath;

	public FileLocation(string filePath)
	{
		this.filePath = filePath;
	}

	public string GetPath()
	{
		return filePath;
	}

	public override string Name
	{
		get
		{
			return GetPath();
		}
	}
}
