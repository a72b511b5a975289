/*
 * Reads avo entries from the stream, each at position.GetOffset(), and keeps those whose xrm() is
 * true. It stops after the first entry whose xrl() is true and passes the kept entries to the base
 * as an array.
 */
#pragma warning disable

internal sealed class StreamEntryLoader : bjc
{
    public StreamEntryLoader(System.IO.Stream stream, SectorPosition position)
    {
        var entries = new System.Collections.Generic.List<avo>();
        avo entry;

        do
        {
            entry = new avo(stream, position.GetOffset());

            if (entry.xrm())
            {
                entries.Add(entry);
            }
        } while (!entry.xrl());

        base.__n3469adbce3cb67201e53d699(entries.ToArray());
    }
}
