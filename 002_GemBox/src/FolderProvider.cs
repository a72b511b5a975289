/// <summary>
/// Builds the list of folders to search for fonts: two paths below the user's Documents and profile
/// folders plus four fixed paths, keeping only those that exist. Each remaining folder becomes a
/// ResourceSequence of its files, subfolders included, and SelectEntry prefers one named face
/// before falling back to the base choice.
/// </summary>
internal sealed class FolderProvider : SystemFontLocator {
    public FolderProvider()
    {}

    internal override System.Collections.Generic.IEnumerable<ResourceSequence> GetCandidates()
    {
        System.Collections.Generic.List<string> directories = new System.Collections.Generic.List<string>(){ System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), ResourceStrings.ResolveString(1898188050)), System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ResourceStrings.ResolveString(1898188050)), ResourceStrings.ResolveString(1898420421), ResourceStrings.ResolveString(1898420496), ResourceStrings.ResolveString(1898420467), ResourceStrings.ResolveString(1898188095) };
        // Missing folders are dropped first, so file enumeration never starts on a path that does
        // not exist.
        directories.RemoveAll(directory => !System.IO.Directory.Exists(directory));
        return System.Array.ConvertAll<string, ResourceSequence>(directories.ToArray(), directory => new ResourceSequence(new System.Uri(directory, System.UriKind.Absolute), FileSourceProvider.EnumerateFiles(directory, System.IO.SearchOption.AllDirectories)));
    }

    internal override FontSelectionBase SelectEntry(FontFaceCollection fonts)
    {
        return fonts[ResourceStrings.ResolveString(1898188067)] ?? base.SelectEntry(fonts);
    }
}
