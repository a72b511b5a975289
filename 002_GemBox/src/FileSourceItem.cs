/*
 * Describes an item backed by a file whose path is relative to the root string from
 * aiqb.GetRootContext().rsr(). It reports the file's extension and last UTC write time, and opens
 * it for reading.
 */
using System;
using System.IO;

internal sealed class FileSourceItem : dbg
{
    private readonly string relativePath;

    internal FileSourceItem(AssemblyResolver resolver, AssemblyIdentity identity, string relativePath) : base(resolver, identity)
    {
        this.relativePath = relativePath;
    }

    protected override string __nfb008d21d8277253dadf6006()
    {
        return relativePath;
    }

    internal override string GetExtension()
    {
        return Path.GetExtension(relativePath);
    }

    internal override DateTime GetLastWriteTimeUtc()
    {
        // Here the path is joined with Path.Combine, while OpenStream resolves it as a URI against
        // the same root.
        return File.GetLastWriteTimeUtc(Path.Combine(aiqb.GetRootContext().rsr(), relativePath));
    }

    internal override Stream OpenStream()
    {
        // The root is parsed as an absolute URI and the relative path is resolved against it; the
        // local path of the result is opened read-only.
        return File.OpenRead(new Uri(new Uri(aiqb.GetRootContext().rsr()), relativePath).LocalPath);
    }
}
