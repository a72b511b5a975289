using System;
using System.IO;

/// <summary>
/// A stream item whose contents are a read-only, zero-length memory stream; CreateInstance returns
/// another empty wrapper.
/// </summary>
internal sealed class EmptyStreamWrapper : StreamItemBase
{
    public EmptyStreamWrapper()
    {
        SetContents(new MemoryStream(Array.Empty<byte>(), false));
    }

    protected override StreamItemBase CreateInstance()
    {
        return new EmptyStreamWrapper();
    }
}
