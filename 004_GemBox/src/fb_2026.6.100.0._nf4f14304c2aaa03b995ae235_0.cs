/*
 * Wraps a file path, returns the path itself as its value, and deletes that file on Dispose.
 */
using System.IO;

internal sealed class TempFile : ValueSource
{
	private readonly string filePath;

	public TempFile(string filePath)
	{
		this.filePath = filePath;
	}

	public string ReadFilePath()
	{
		return filePath;
	}

	public override string GetValue()
	{
		return ReadFilePath();
	}

	public override void Dispose()
	{
		// Errors from the check or delete are swallowed, leaving the file in place.
		try
		{
			if (File.Exists(ReadFilePath()))
			{
				File.Delete(ReadFilePath());
			}
		}
		catch
		{
		}
	}
}
