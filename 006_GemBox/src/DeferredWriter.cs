/*
 * Records each write call as a closure instead of performing it. When __ne2026a68419c43d29c58beba
 * is invoked, the recorded calls are replayed in order onto the given ContentWriter. The list is
 * never cleared, so each replay repeats every recorded call.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class DeferredWriter(IStringResolver resolver) : ContentWriter(resolver)
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly List<Action<ContentWriter>> actionList = [];

    public override ContentWriter __ne2026a68419c43d29c58beba(ContentWriter fullDocument)
    {
        foreach (var action in this.actionList)
            action(fullDocument);

        return this;
    }

    public override ContentWriter WriteRaw(string line)
    {
        this.actionList.Add(d => d.WriteRaw(line));

        return this;
    }

    public override ContentWriter Write(in double buffer, string format)
    {
        // An in parameter cannot be captured by a lambda, so the value is copied to a local first.
        var number = buffer;
        this.actionList.Add(d => d.Write(number, format));

        return this;
    }

    public override ContentWriter Write(char value)
    {
        this.actionList.Add(d => d.Write(value));

        return this;
    }

    public override ContentWriter Write(char value, int repeatCount)
    {
        this.actionList.Add(d => d.Write(value, repeatCount));

        return this;
    }

    public override ContentWriter Write(string buffer)
    {
        this.actionList.Add(d => d.Write(buffer));

        return this;
    }

    public override ContentWriter Write(Stream buffer)
    {
        // Only the Stream reference is captured; the stream is not read until replay.
        this.actionList.Add(d => d.Write(buffer));

        return this;
    }
}
