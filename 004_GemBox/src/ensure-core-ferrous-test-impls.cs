/*
 * Three NamedResource subclasses supply a path through ResolvePath: two return the string given to
 * their constructor, and one returns a fixed StringTable entry. Only the temporary-file kind
 * overrides Dispose, where it deletes its file if the file exists.
 */
using System.IO;

internal sealed class TempFileResource : NamedResource
{
    private readonly string filePath;

    public TempFileResource(string filePath)
    {
        this.filePath = filePath;
    }

    public string GetFilePath()
    {
        return filePath;
    }

    public override string ResolvePath()
    {
        return this.GetFilePath();
    }

    public override void Dispose()
    {
        // Deletion is best effort: a missing file is skipped, and any exception from the check or
        // the delete is swallowed, so this block never throws out of Dispose.
        try
        {
            if (File.Exists(this.GetFilePath()))
            {
                File.Delete(this.GetFilePath());
            }
        }
        catch
        {
        }
    }
}

internal sealed class LookupResource : NamedResource
{
    private readonly string lookupKey;

    public LookupResource(string lookupKey)
    {
        this.lookupKey = lookupKey;
    }

    public string GetLookupKey()
    {
        return lookupKey;
    }

    public override string ResolvePath()
    {
        return StringTable.ed(-391944513);
    }
}

internal sealed class PathResource : NamedResource
{
    private readonly string path;

    public PathResource(string path)
    {
        this.path = path;
    }

    public string GetPath()
    {
        return path;
    }

    public override string ResolvePath()
    {
        return this.GetPath();
    }
}
