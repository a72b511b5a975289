/*
 * Defines a named node that carries two independent sets of CopyResult items. The sets are
 * reachable only through the explicit IRegion accessors, which hand out the live sets rather than
 * copies.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ContentNode : ISetBase, IRegion, CopyResult, IEnumerable<CopyResult>, IEnumerable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string name;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly HashSet<CopyResult> primarySet = new HashSet<CopyResult>();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly HashSet<CopyResult> secondarySet = new HashSet<CopyResult>();

    public ContentNode(string name)
    {
        this.name = name;
    }

    public string GetName()
    {
        return name;
    }

    HashSet<CopyResult> IRegion.GetPrimarySet()
    {
        return primarySet;
    }

    HashSet<CopyResult> IRegion.GetSecondarySet()
    {
        return secondarySet;
    }

    /// <summary>
    /// Returns a new node with the same name but empty sets; nothing from this node's sets carries
    /// over.
    /// </summary>
    public override CopyResult GetParent()
    {
        return new ContentNode(GetName());
    }
}
