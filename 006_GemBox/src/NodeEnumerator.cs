/// <summary>
/// Enumerates the direct child content nodes of the reader's current element by advancing a shared
/// XmlReaderWrapper. Current wraps the reader at its present position, so it is valid only until
/// the next MoveNext. The depth captured at construction marks the child level. When a shallower
/// node shows that the element has ended, DeferRead is called on it. Dispose drains any remaining
/// descendants the same way. Reset is unsupported.
/// </summary>
internal struct NodeEnumerator : System.Collections.Generic.IEnumerator<XmlNodeCursor>, System.Collections.IEnumerator, System.IDisposable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly XmlReaderWrapper reader;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int childDepth;

    internal NodeEnumerator(XmlReaderWrapper reader) {
        this.reader = reader;
        // For an element at depth 2, the children sit at depth 3.
        childDepth = this.reader.GetDepth() + 1;
    }

    public XmlNodeCursor Current {
        get {
            return new XmlNodeCursor(reader);
        }
    }

    private int GetRelativeDepth() {
        return reader.GetDepth() - childDepth;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    object System.Collections.IEnumerator.Current {
        get {
            return Current;
        }
    }

    public bool MoveNext() {
        while (reader.ReadNext()) {
            int relativeDepth = GetRelativeDepth();
            // A relative depth of 0 is a direct child, and a positive depth is a deeper descendant
            // that is skipped. A negative depth means the element has ended.
            if (relativeDepth == 0) {
                if (reader.IsContentNode()) {
                    return true;
                }
            } else if (relativeDepth < 0) {
                reader.DeferRead();
                return false;
            }
        }
        return false;
    }

    public void Dispose() {
        // This skips whatever children and descendants are left, so disposing partway leaves the
        // reader past the element.
        while (reader.ReadNext()) {
            if (GetRelativeDepth() < 0) {
                reader.DeferRead();
                break;
            }
        }
    }

    public void Reset() {
        throw new System.NotSupportedException();
    }
}
