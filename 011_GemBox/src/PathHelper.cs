/// <summary>
/// Handles slash-separated paths by resolving them as URIs against a fixed base URI, and derives
/// container and parent paths from each other by string surgery. GetContainerPath and GetParentPath
/// each special-case one fixed path and map it to the other's special value, so that pair
/// round-trips.
/// </summary>
internal static class PathHelper
{
    private static readonly System.Uri BaseUri = new System.Uri(StringTable.GetString(-1060959099));

    public static string CombineUri(string basePath, string relativePath)
    {
        // Resolving against the absolute base collapses dot segments; AbsolutePath then drops
        // scheme and host, leaving only an escaped path.
        return new System.Uri(new System.Uri(basePath == StringTable.GetString(-1060707650) ? BaseUri : new System.Uri(BaseUri, basePath), relativePath).AbsolutePath, System.UriKind.Relative).OriginalString;
    }

    public static string GetContainerPath(string path)
    {
        if (string.Equals(path, StringTable.GetString(-1060707650), System.StringComparison.OrdinalIgnoreCase))
            return StringTable.GetString(-1060959004);

        string fileName = System.IO.Path.GetFileName(path);
        // Inserts a fixed segment before the file name and appends a fixed suffix; backslashes
        // from Path.Combine become forward slashes.
        return (System.IO.Path.Combine(System.IO.Path.Combine(path.Substring(0, path.Length - fileName.Length), StringTable.GetString(-1060855549)), fileName) + StringTable.GetString(-1060855529)).Replace('\\', '/');
    }

    public static string GetRelativePath(string fromPath, string toPath)
    {
        return new System.Uri(BaseUri, fromPath).MakeRelativeUri(new System.Uri(BaseUri, toPath)).OriginalString;
    }

    public static string GetParentPath(string path)
    {
        if (string.Equals(path, StringTable.GetString(-1060959004), System.StringComparison.OrdinalIgnoreCase))
            return StringTable.GetString(-1060707650);

        string fileName = System.IO.Path.GetFileNameWithoutExtension(path);
        // Removes the extension-less file name plus 11 more characters from the end, then
        // re-attaches the name; a shorter path makes Substring throw ArgumentOutOfRangeException.
        return System.IO.Path.Combine(path.Substring(0, path.Length - fileName.Length - 5 - 1 - 5), fileName).Replace('\\', '/');
    }

    public static string StripExtension(string path)
    {
        if (string.IsNullOrEmpty(path))
            return path;

        string extension = System.IO.Path.GetExtension(path);
        if (!string.IsNullOrEmpty(extension))
            return path.Substring(0, path.Length - extension.Length);

        return path;
    }
}
