/*
 * Turns a file-system path into resource sources. A path that passes aija becomes one
 * FileResource. A path ending in a separator is scanned with Directory.GetFiles, and each matching
 * file that passes aija is yielded lazily. CreateFolder wraps the top-level scan in an absolute
 * Uri, and CreateFile returns null unless aija passes and the file exists.
 */
using GemBox.Document;
using System;
using System.IO;
using System.Collections.Generic;

internal sealed class FileSystemResolver : AssemblyResolverBase
{
	internal static IEnumerable<ResourceSource> EnumerateFiles(string path, SearchOption searchOption)
	{
		if (AssemblyResolverBase.aija(path))
		{
			yield return new FileResource(path);
			yield break;
		}

		// A path that fails aija and has no trailing separator yields nothing.
		if (!UriHelper2.EndsWithSeparator(path))
			yield break;

		string[] files = Directory.GetFiles(path, ResourceStrings.GetString(-1865220933), searchOption);

		foreach (string file in files)
		{
			if (!AssemblyResolverBase.aija(file))
				continue;

			yield return new FileResource(file);
		}
	}

	internal override ResolvedTypeInfo CreateFolder(string path)
	{
		return new ResolvedTypeInfo(new Uri(path, UriKind.Absolute), EnumerateFiles(path, SearchOption.TopDirectoryOnly));
	}

	internal override ResourceSource CreateFile(string path)
	{
		if (!AssemblyResolverBase.aija(path) || !File.Exists(path))
			return null;

		return new FileResource(path);
	}
}
