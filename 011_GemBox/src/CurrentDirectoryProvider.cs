internal sealed class CurrentDirectoryProvider : FallbackFontTable
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CurrentDirectoryProvider"/> class.
    /// </summary>
    public CurrentDirectoryProvider()
    {
    }

    /// <summary>
    /// Gets the entries found in the resolved directory.
    /// </summary>
    /// <returns>The entries found in the resolved directory.</returns>
    internal override System.Collections.Generic.IEnumerable<PluginSource> GetEntries()
    {
        // Any failure that is not fatal to the process makes the provider return no entries.
        try
        {
            var directoryPath = GetDirectoryPath();
            if (directoryPath is not null)
            {
                return new[] { new PluginSource(UriHelper.ToUri(directoryPath), gje.bggz(directoryPath, System.IO.SearchOption.AllDirectories)) };
            }
        }
        catch (System.Exception e)
        {
            if (ExceptionExtensions.IsFatal(e))
            {
                throw;
            }
        }

        return System.Array.Empty<PluginSource>();
    }

    internal static string? GetDirectoryPath()
    {
        var directory = System.IO.Directory.GetCurrentDirectory();

        // A drive root as the working directory is treated as unusable, and the root assembly
        // location is used instead.
        if (directory == $"C:{System.IO.Path.DirectorySeparatorChar}")
        {
            directory = null;
        }

        // Fall back to the location of the root assembly.
        if (directory == null)
        {
            var uri = AssemblyResolver.GetRootName();
            if (string.IsNullOrEmpty(uri))
            {
                return null;
            }

            directory = System.IO.Path.GetDirectoryName(new System.Uri(uri).LocalPath);
        }

        // Guarantees a trailing separator, so callers can append file names directly.
        if (directory[directory.Length - 1] != System.IO.Path.DirectorySeparatorChar)
        {
            directory += System.IO.Path.DirectorySeparatorChar;
        }

        return directory;
    }
}
