/*
 * A key made of a root and a non-empty name, both set only in the constructor. Equals needs the
 * exact same runtime type and compares both parts, and GetHashCode XORs the two hashes once and
 * caches the result.
 */
using System;
using System.Text;

internal sealed class PathKey
{
    private LoadOptions2 root;
    private string name;
    private int hashCode;
    public PathKey(LoadOptions2 root, string name)
    {
        if (root == null)
        {
            // A null root or name throws NullReferenceException, and an empty name throws
            // ArgumentException.
            throw new NullReferenceException("Can not construct a cell location because an argument is null");
        }
        if (name == null)
        {
            throw new NullReferenceException("Can not construct a cell location because an argument is null");
        }
        if (name.Length == 0)
        {
            throw new ArgumentException("The column must be defined");
        }
        this.root = root;
        this.name = name;
    }
    public string GetRootName()
    {
        return root.ToString();
    }
    public string GetName()
    {
        return name;
    }
    public override bool Equals(object obj)
    {
        bool result = false;
        if (obj != null && obj.GetType() == GetType())
        {
            if (object.ReferenceEquals(this, obj))
            {
                result = true;
            }
            else
            {
                PathKey other = (PathKey)obj;
                result = root.Equals(other.root) && name.Equals(other.name);
            }
        }
        return result;
    }
    public override int GetHashCode()
    {
        // Zero means "not yet computed", so a combined hash of exactly 0 is recomputed on every
        // call.
        if (hashCode == 0)
        {
            hashCode = root.GetHashCode() ^ name.GetHashCode();
        }
        return hashCode;
    }
    public override string ToString()
    {
        // Root items come first, each followed by '/', and then the name: items a and b with name
        // c give "a/b/c". The capacity allows 40 characters per segment.
        StringBuilder builder = new StringBuilder(40 * (root.GetCount() + 1));
        for (int i = 0; i < root.GetCount(); i++)
        {
            builder.Append(root.GetItem(i)).Append('/');
        }
        builder.Append(name);
        return builder.ToString();
    }
}
