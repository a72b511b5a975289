/*
 * Abstract ICompressor bound to a file path. CreateForExtension returns FormatWriterA for either
 * of two extensions and FormatWriterB for a third, and throws InvalidOperationException naming the
 * extension and file for any other.
 */
using System;
using System.Globalization;

internal abstract class FileFormatBase : ICompressor
{
	private readonly string filePath;

	protected FileFormatBase(string name)
	{
		filePath = name;
	}

	public abstract byte[] Compress(byte[] buffer);

	public string GetFilePath() => filePath;

	public static FileFormatBase CreateForExtension(string fileName)
	{
		var ext = FormatExtensionResolver.asoh(fileName);

		if (ext == ResourceStrings.GetString(-1865306457) || ext == ResourceStrings.GetString(-1865306452))
			return new FormatWriterA(fileName);
		else if (ext == ResourceStrings.GetString(-1865306890))
			return new FormatWriterB(fileName);
		else
			throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865306884), ext, fileName));
	}
}
