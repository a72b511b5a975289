/*
 * Wraps a file path as a NameProvider named by that path; Dispose deletes the file.
 */
using System.IO;

internal sealed class TempFile : NameProvider
{
	private readonly string filePath;

	public TempFile(string filePath)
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

	public override void Dispose()
	{
		// Any deletion error is swallowed, so Dispose does not throw from here.
		try
		{
			if (File.Exists(GetPath()))
			{
				File.Delete(GetPath());
			}
		}
		catch
		{
		}
	}
}
