/*
 * Base for loaders that read parts from a SourceNode. TryLoadStream passes a handler to a named
 * child, and GetNode turns each NodeItem into an ElementGroup2, caching it so a part reached
 * through several relationships yields one object. FinishPending later runs fhv over every cached
 * group whose raw bytes are still null. Dispose calls DisposeCore(true), which disposes the
 * source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal abstract class ResourceLoader : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<NodeItem, ElementGroup2> _trackedParts;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly SourceNode _source;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool _ownsSource;

    public abstract void __n3feeae33f01038b13b820d0b();

    internal ResourceLoader(SourceNode source, bool ownsSource)
    {
        _source = source;
        _ownsSource = ownsSource;
    }

    public SourceNode GetSource()
    {
        return _source;
    }

    public bool GetOwnsSource()
    {
        return _ownsSource;
    }

    /// <summary>
    /// Returns false without calling handler when no child matches fileName.
    /// </summary>
    public bool TryLoadStream(string fileName, Action<Stream> handler)
    {
        NodeItem part;
        if (GetSource().GetChildren().ure(fileName, out part))
        {
            part.acsz(handler);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds a group for the part and adds one entry per relationship. That entry holds the value
    /// from nav when nax is true, otherwise the group for the nbb target, built recursively. The
    /// cache entry is added before relationships are followed, so a cycle of parts finds the
    /// existing group instead of recursing without end. Null input returns null, but only after the
    /// cache exists.
    /// </summary>
    internal ElementGroup2 GetNode(NodeItem part)
    {
        if (_trackedParts == null)
        {
            _trackedParts = new Dictionary<NodeItem, ElementGroup2>();
        }

        if (part == null)
        {
            return null;
        }

        ElementGroup2 partInfo;
        if (!_trackedParts.TryGetValue(part, out partInfo))
        {
            _trackedParts.Add(part, partInfo = new ElementGroup2(part.__n6f32276defb12aad013cbbe5(), part.acsv(), part.acsw()));

            if (part.HasEntries())
            {
                foreach (PartReference rel in part.GetEntries())
                {
                    partInfo.Add(new EmbeddedPart(rel.nas(), rel.nau(), rel.nax() ? rel.nav() : (object)GetNode(rel.nbb())));
                }
            }
        }

        return partInfo;
    }

    /// <summary>
    /// Builds the same entry GetNode adds per relationship, resolving the nbb target through
    /// GetNode's cache when nax is false.
    /// </summary>
    protected EmbeddedPart CreateEntry(PartReference rel)
    {
        string id = rel.nas();
        string type = rel.nau();

        object target;
        if (!rel.nax())
        {
            target = GetNode(rel.nbb());
        }
        else
        {
            target = rel.nav();
        }
        return new EmbeddedPart(id, type, target);
    }

    /// <summary>
    /// Does nothing when GetNode was never called.
    /// </summary>
    protected void FinishPending()
    {
        if (_trackedParts != null)
        {
            foreach (KeyValuePair<NodeItem, ElementGroup2> part in _trackedParts)
            {
                if (part.Value.GetRawBytes() == null)
                {
                    new fhv(part.Key, part.Value).abad();
                }
            }
        }
    }

    /// <summary>
    /// Only the disposing path releases the source.
    /// </summary>
    protected virtual void DisposeCore(bool disposing)
    {
        if (disposing)
        {
            GetSource().Dispose();
        }
    }

    public void Dispose()
    {
        DisposeCore(true);
    }
}
