/*
 * Records each write call as a deferred action instead of producing output, then replays the
 * recorded calls in their original order onto another ContentWriter when Accept is called.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal sealed class DefaultResource : ContentWriter
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<Action<ContentWriter>> _actions = new();

    public DefaultResource(IResourceCache parent) : base(parent)
    {
    }

    /// <summary>
    /// Replays every recorded action onto value in insertion order. The list is never cleared, so
    /// calling Accept twice replays everything twice. It returns this writer rather than value.
    /// </summary>
    public override ContentWriter Accept(ContentWriter value)
    {
        foreach (var action in _actions)
            action(value);

        return this;
    }

    public override ContentWriter WriteRaw(string value)
    {
        _actions.Add(x => x.WriteRaw(value));
        return this;
    }

    public override ContentWriter Write(in double value, string format)
    {
        // An in parameter cannot be captured by a lambda, so the value is copied into a local
        // first.
        var number = value;
        _actions.Add(x => x.Write(number, format));
        return this;
    }

    public override ContentWriter Write(char value)
    {
        _actions.Add(x => x.Write(value));
        return this;
    }

    public override ContentWriter Write(char value, int count)
    {
        _actions.Add(x => x.Write(value, count));
        return this;
    }

    public override ContentWriter Write(string value)
    {
        _actions.Add(x => x.Write(value));
        return this;
    }

    public override ContentWriter Write(Stream value)
    {
        _actions.Add(x => x.Write(value));
        return this;
    }
}
