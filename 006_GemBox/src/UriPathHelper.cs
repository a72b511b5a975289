/// <summary>
/// Path helpers that work on part names resolved against a fixed base Uri. ResolveRelativePath
/// resolves targetPath from sourcePath, or from the base itself for one particular sourcePath
/// string, and returns the absolute path. GetRelativePath builds the relative Uri between two
/// paths. NormalizePackagePath inserts a folder before the file name, appends a suffix and turns
/// backslashes into slashes. TrimPartName keeps the text before the file name minus the eleven
/// characters just before it, then appends the file name without its extension. RemoveExtension
/// drops the last extension and returns null or empty input unchanged.
/// </summary>
internal static class UriPathHelper
{
	private static readonly global::System.Uri BaseUri = new global::System.Uri(ResourceStrings.GetString(-1865086359));

	public static string ResolveRelativePath(string sourcePath, string targetPath)
	{
		return new global::System.Uri(new global::System.Uri((sourcePath == ResourceStrings.GetString(-1865223420)) ? BaseUri : new global::System.Uri(BaseUri, sourcePath), targetPath).AbsolutePath, global::System.UriKind.Relative).OriginalString;
	}

	public static string NormalizePackagePath(string partName)
	{
		if (string.Equals(partName, ResourceStrings.GetString(-1865223420), global::System.StringComparison.OrdinalIgnoreCase))
		{
			return ResourceStrings.GetString(-1864995890);
		}
		string fileName = global::System.IO.Path.GetFileName(partName);
		return (global::System.IO.Path.Combine(global::System.IO.Path.Combine(partName.Substring(0, partName.Length - fileName.Length), ResourceStrings.GetString(-1865392095)), fileName) + ResourceStrings.GetString(-1865392107)).Replace('\\', '/');
	}

	public static string GetRelativePath(string fromPath, string toPath)
	{
		return new global::System.Uri(BaseUri, fromPath).MakeRelativeUri(new global::System.Uri(BaseUri, toPath)).OriginalString;
	}

	public static string TrimPartName(string partName)
	{
		if (string.Equals(partName, ResourceStrings.GetString(-1864995890), global::System.StringComparison.OrdinalIgnoreCase))
		{
			return ResourceStrings.GetString(-1865223420);
		}
		string fileNameWithoutExtension = global::System.IO.Path.GetFileNameWithoutExtension(partName);
		return global::System.IO.Path.Combine(partName.Substring(0, partName.Length - fileNameWithoutExtension.Length - 5 - 1 - 5), fileNameWithoutExtension).Replace('\\', '/');
	}

	public static string RemoveExtension(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return path;
		}
		string extension = global::System.IO.Path.GetExtension(path);
		if (!string.IsNullOrEmpty(extension))
		{
			return path.Substring(0, path.Length - extension.Length);
		}
		return path;
	}
}
