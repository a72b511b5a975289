/*
 * Holds a named resource either as an in-memory byte buffer or, when no data is given, as an
 * external item identified by its content type. Every constructor funnels into the one that stores
 * the name and content type and, when data is present, wraps it through SetBuffer; a stream
 * argument is read into bytes first. OpenStream and GetBufferedStream then serve the data, loading
 * an external item through FileLoader when no buffer exists.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class EmbeddedResource2
{
    private MemoryStream memoryStream;
    private byte[] bytes;
    private string name;
    private readonly string contentType;
    private object tag;
    internal EmbeddedResource2(string name, string contentType)
      : this(name, default(Stream), contentType)
    {
    }
    internal EmbeddedResource2(string name, Stream stream)
      : this(name, stream, default(string))
    {
    }
    internal EmbeddedResource2(string name, byte[] data)
      : this(name, data, default(string))
    {
    }
    internal EmbeddedResource2(string name, Stream stream, string contentType)
      : this(name, ReadBytes(stream), contentType)
    {
    }
    internal EmbeddedResource2(string name, byte[] data, string contentType)
    {
        SetName(name);
        this.contentType = contentType;
        if (data != null)
        {
            SetBuffer(data);
        }
    }
    internal MemoryStream GetMemoryStream()
    {
        return memoryStream;
    }
    private void SetMemoryStream(MemoryStream value)
    {
        memoryStream = value;
    }
    internal byte[] GetBytes()
    {
        return bytes;
    }
    private void SetBytes(byte[] value)
    {
        bytes = value;
    }
    internal bool IsEmpty()
    {
        // Empty means there is neither a buffer nor a content type.
        return GetMemoryStream() == null && GetContentType() == null;
    }
    public string GetName()
    {
        return name;
    }
    internal void SetName(string value)
    {
        name = value;
    }
    public string GetContentType()
    {
        return contentType;
    }
    public bool IsExternal()
    {
        return GetMemoryStream() == null;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal object Tag
    {
        get
        {
            return tag;
        }
        private set
        {
            tag = value;
        }
    }
    private static byte[] ReadBytes(Stream stream)
    {
        if (stream == null)
        {
            return null;
        }
        // When the stream exposes a segment whose array has exactly the stream's length, that
        // array itself is returned instead of a copy read from the stream.
        if (StreamExtensions3.TryGetSegment(stream, out var segment) && segment.Array.Length == stream.Length)
        {
            return segment.Array;
        }
        return StreamExtensions3.ReadAllBytes(stream);
    }
    internal void SetBuffer(byte[] data)
    {
        SetBytes(data);
        // The MemoryStream wraps data itself and is writable, so writes through it change the same
        // array that GetBytes returns.
        SetMemoryStream(new MemoryStream(data, 0, data.Length, true, true));
    }
    public Stream OpenStream()
    {
        if (GetMemoryStream() == null)
        {
            return FileLoader.ijp(GetContentType());
        }
        byte[] data = GetBytes();
        // Each call returns a fresh writable stream over the same bytes array.
        return new MemoryStream(data, 0, data.Length, true, true);
    }
    internal MemoryStream GetBufferedStream()
    {
        // An external item is read fully on first use and then buffered, so later calls return the
        // same MemoryStream, rewound to position 0 each time.
        if (GetMemoryStream() == null)
        {
            if (GetBytes() == null)
            {
                using (Stream stream = OpenStream())
                {
                    SetBytes(StreamExtensions3.ReadAllBytes(stream));
                }
            }
            SetBuffer(GetBytes());
        }
        GetMemoryStream().Position = 0;
        return GetMemoryStream();
    }
    public override string ToString()
    {
        return string.Format(null, ResourceStrings.ResolveString(1898178882), GetName(), (GetMemoryStream() != null) ? ResourceStrings.ResolveString(1898178960) : ResourceStrings.ResolveString(1898178973), (GetMemoryStream() != null) ? GetMemoryStream().Length.ToString((IFormatProvider)null) : GetContentType());
    }
}
