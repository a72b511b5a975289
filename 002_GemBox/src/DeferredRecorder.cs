/// <summary>
/// Records writer calls instead of carrying them out. Each overridden write method stores a closure
/// over its arguments and returns this recorder so calls can be chained. Accept later replays the
/// stored closures onto another writer, in the order they were recorded.
/// </summary>
internal sealed class DeferredRecorder : ObjectWriter
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.List<System.Action<ObjectWriter>> actions = new System.Collections.Generic.List<System.Action<ObjectWriter>>();

    public DeferredRecorder(
        PdfSourceGroup source
    ) : base(source)
    {
    }

    public override ObjectWriter Accept(ObjectWriter writer)
    {
        // The list is never cleared, so every Accept call replays the whole recording again. The
        // recorder is returned, not the target writer.
        foreach (var item in actions)
            item(writer);
        return this;
    }

    public override ObjectWriter WriteName(string name)
    {
        var captured = name;
        actions.Add(c => c.WriteName(captured));
        return this;
    }

    public override ObjectWriter Write(
        in double value,
        string    format)
    {
        // An in parameter cannot be captured by a lambda, so the value is copied into a local the
        // closure can hold.
        var captured = value;
        var capturedFormat = format;
        actions.Add(c => c.Write(in captured, capturedFormat));
        return this;
    }

    public override ObjectWriter Write(char value)
    {
        var captured = value;
        actions.Add(c => c.Write(captured));
        return this;
    }

    public override ObjectWriter Write(
        char value,
        int  count)
    {
        var capturedValue = value;
        var capturedCount = count;
        actions.Add(c => c.Write(capturedValue, capturedCount));
        return this;
    }

    public override ObjectWriter Write(string text)
    {
        var captured = text;
        actions.Add(c => c.Write(captured));
        return this;
    }

    public override ObjectWriter Write(System.IO.Stream stream)
    {
        // Only the reference is kept, so the stream must still be usable when Accept replays the
        // call.
        var captured = stream;
        actions.Add(c => c.Write(captured));
        return this;
    }
}
