/// <summary>
/// Enumerates the direct children of the node a shared reader sits on, advancing that same reader
/// rather than a copy. MoveNext yields content nodes one level down and skips anything deeper. When
/// the reader climbs above the child level, MoveNext pushes that node back so the caller's next
/// read sees it. Dispose drains any remaining children in the same way, leaving the reader just
/// past this node's subtree.
/// </summary>
internal struct NodeEnumerator2 : System.Collections.Generic.IEnumerator<XmlNodeCursor>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly XmlNodeReader reader;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int targetDepth;

    internal NodeEnumerator2(XmlNodeReader reader)
    {
        this.reader = reader;

        // Children sit one level below the starting node; for example, starting at depth 2, only
        // depth-3 content nodes are returned, and reading a depth-2 node ends the walk.
        targetDepth = this.reader.GetDepth() + 1;
    }

    public XmlNodeCursor Current
    {
        get
        {
            return new XmlNodeCursor(reader);
        }
    }

    private int GetRelativeDepth()
    {
        return reader.GetDepth() - targetDepth;
    }

    public bool MoveNext()
    {
        while (reader.ReadNext())
        {
            int relativeDepth = GetRelativeDepth();

            if (relativeDepth == 0)
            {
                if (reader.IsContentNode())
                {
                    return true;
                }
            }
            else if (relativeDepth < 0)
            {
                reader.PushBack();

                return false;
            }
        }

        return false;
    }

    public void Dispose()
    {
        while (reader.ReadNext())
        {
            if (GetRelativeDepth() < 0)
            {
                reader.PushBack();

                return;
            }
        }
    }

    public void Reset()
    {
        throw new System.NotSupportedException();
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    object System.Collections.IEnumerator.Current
    {
        get
        {
            return Current;
        }
    }
}
