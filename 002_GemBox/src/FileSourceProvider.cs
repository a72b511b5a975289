/*
 * Supplies file-system stream sources for a single supported file or for the files directly inside
 * a folder. Each path is checked with IsSupportedFile and wrapped in a FileStreamSource, and a
 * folder's sources are bundled with its URI into a ResourceSequence.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class FileSourceProvider : SourceProviderBase
{
	public FileSourceProvider()
	{
		return;
	}

	/// <summary>
	/// Yields one source if the path itself is a supported file. It yields the folder's supported
	/// files if the path ends with a directory separator, and nothing otherwise. The directory
	/// listing happens only when the sequence is first enumerated.
	/// </summary>
	internal static IEnumerable<StreamSource> EnumerateFiles(string folderPath, SearchOption searchOption)
	{
		if (SourceProviderBase.IsSupportedFile(folderPath))
		{
			yield return new FileStreamSource(folderPath);
		}
		else if (PackUriHelpers.EndsWithDirectorySeparator(folderPath))
		{
			foreach (string filePath in Directory.GetFiles(folderPath, ResourceStrings.ResolveString(1898389369), searchOption))
			{
				if (SourceProviderBase.IsSupportedFile(filePath))
				{
					yield return new FileStreamSource(filePath);
				}
			}
		}
	}

	internal override ResourceSequence CreateDirectoryEntry(string folderPath)
	{
		// The folder path must be absolute, or the Uri constructor throws.
		var folderUri = new Uri(folderPath, UriKind.Absolute);
		var fileSources = FileSourceProvider.EnumerateFiles(folderPath, SearchOption.TopDirectoryOnly);
		return new ResourceSequence(folderUri, fileSources);
	}

	internal override StreamSource CreateFileEntry(string filePath)
	{
		// Returns null rather than throwing for an unsupported extension or a file that does not
		// exist.
		if (!SourceProviderBase.IsSupportedFile(filePath) || !File.Exists(filePath))
		{
			return null;
		}

		return new FileStreamSource(filePath);
	}
}
