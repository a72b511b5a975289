/*
 * Base for nodes that have named part references. The reference collection is loaded lazily from
 * the root, and the lookups turn a reference name into a resolved part path or into the root's
 * child node for that path. The name-array overloads return the first name that resolves.
 */
using System.Diagnostics;
using System.IO;

internal abstract class ResourceNode
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private NamedEntryCollection entries;
    public abstract string GetPartPath();
    public abstract string GetSourcePath();
    protected abstract SourceNode GetRootCore();

    internal ResourceNode()
    {
    }

    /// <summary>
    /// When the root is not enabled, this checks only an already-loaded collection and does not
    /// trigger loading.
    /// </summary>
    internal bool HasEntries()
    {
        if (this.GetRoot().IsEnabled())
            return this.GetEntries().Count > 0;
        else
            return entries != null && entries.Count > 0;
    }

    public SourceNode GetRoot() => this.GetRootCore();

    /// <summary>
    /// Built on first use by the root's Wrap and then cached.
    /// </summary>
    public NamedEntryCollection GetEntries()
    {
        if (entries == null)
            entries = this.GetRootCore().Wrap(this);

        return entries;
    }

    public string FindPath(string name)
    {
        foreach (PartReference resource in this.GetEntries())
            if (resource.GetName() == name)
                return ResolvePath(resource.GetTarget());

        return null;
    }

    public string FindPath(string[] names)
    {
        foreach (string value in names) {
            string key = FindPath(value);
            if (key != null)
                return key;
        }

        return null;
    }

    /// <summary>
    /// A name that matches but whose resolved path is not among the root's children is skipped, and
    /// the search continues.
    /// </summary>
    public NodeItem FindObject(string name)
    {
        foreach (PartReference resource in this.GetEntries())
            if (resource.GetName() == name &&
                this.GetRoot().GetChildren().TryGetValue(ResolvePath(resource.GetTarget()), out NodeItem res))
                return res;

        return null;
    }

    public NodeItem FindObject(string[] names)
    {
        foreach (string value in names) {
            NodeItem key = FindObject(value);
            if (key != null)
                return key;
        }

        return null;
    }

    /// <summary>
    /// Rooted targets are returned unchanged. A relative target is joined to this part's folder:
    /// part path "/a/b.xml" and target "c.png" give "/a/c.png". For a SourceNode the base is empty,
    /// so "c.png" becomes "/c.png".
    /// </summary>
    private string ResolvePath(string path)
    {
        if (path == null)
            return null;
        if (Path.IsPathRooted(path))
            return path;

        string basePath = this is SourceNode
            ? string.Empty
            : this.GetPartPath().Remove(this.GetPartPath().LastIndexOf('/'));

        return basePath + '/' + path;
    }
}
