/*
 * Holds an attachment's name and a description string, which it stores and returns as its content
 * type, and, when content is supplied, its bytes. The bytes sit behind a writable MemoryStream
 * that wraps the same array. Stream input is first turned into a byte array, so every constructor
 * ends in the byte-array constructor. Without in-memory content, OpenStream gets a stream from
 * ResourceCache.cql, keyed by the content type. ToMemoryStream reads that stream into bytes once
 * and keeps them for later calls.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class BinaryAttachment
{
    private MemoryStream memoryStream;
    private byte[] bytes;
    private string name;
    private readonly string contentType;
    private object tag;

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

    public bool HasNoStream()
    {
        return GetMemoryStream() == null;
    }

    internal BinaryAttachment(string fileName, string description)
        : this(fileName, (Stream)null, description)
    {
    }

    internal BinaryAttachment(string fileName, Stream contentStream)
        : this(fileName, contentStream, (string)null)
    {
    }

    internal BinaryAttachment(string fileName, byte[] contentBytes)
        : this(fileName, contentBytes, (string)null)
    {
    }

    /// <summary>
    /// ReadAllBytes returns null for a null stream, so a null stream gives an attachment with no
    /// in-memory content.
    /// </summary>
    internal BinaryAttachment(string fileName, Stream contentStream, string description)
        : this(fileName, ReadAllBytes(contentStream), description)
    {
    }

    internal BinaryAttachment(string fileName, byte[] contentBytes, string description)
    {
        SetName(fileName);
        contentType = description;
        // Null bytes leave both the array and the stream null, so HasNoStream is true and
        // OpenStream and ToMemoryStream take the no-stream path.
        if (contentBytes != null)
        {
            LoadBytes(contentBytes);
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
        // True only when there is no in-memory stream and the content type is also null.
        if (GetMemoryStream() == null)
        {
            return GetContentType() == null;
        }
        return false;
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

    private static byte[] ReadAllBytes(Stream contentStream)
    {
        if (contentStream == null)
        {
            return null;
        }
        // If the stream exposes a buffer whose array is exactly as long as the stream, that array
        // itself is returned without a copy. Otherwise ToByteArray reads the stream into a new
        // array.
        if (StreamExtensions2.TryGetMemoryBuffer(contentStream, out var buffer) && buffer.Array.Length == contentStream.Length)
        {
            return buffer.Array;
        }
        return StreamExtensions2.ToByteArray(contentStream);
    }

    internal void LoadBytes(byte[] value)
    {
        SetBytes(value);
        // The MemoryStream wraps value without copying it: writes through it change the same
        // array, its length cannot grow, and publiclyVisible lets GetBuffer return that array. A
        // null value throws at value.Length.
        SetMemoryStream(new MemoryStream(value, 0, value.Length, writable: true, publiclyVisible: true));
    }

    public Stream OpenStream()
    {
        if (GetMemoryStream() == null)
        {
            // With no in-memory content, the returned stream comes from ResourceCache.cql and
            // belongs to the caller.
            return ResourceCache.cql(GetContentType());
        }
        byte[] array = GetBytes();
        // Each call gets a fresh MemoryStream over the shared array, so positions are independent
        // but writes from any of them land in the same bytes.
        return new MemoryStream(array, 0, array.Length, writable: true, publiclyVisible: true);
    }

    internal MemoryStream ToMemoryStream()
    {
        if (GetMemoryStream() == null)
        {
            // When there are no bytes yet, the OpenStream result is copied into an array and then
            // disposed; LoadBytes then wraps that array.
            if (GetBytes() == null)
            {
                using (Stream stream = OpenStream())
                {
                    SetBytes(StreamExtensions2.ToByteArray(stream));
                }
            }
            LoadBytes(GetBytes());
        }
        // The stored stream is rewound on every call and returned itself, so all callers share one
        // instance and its position.
        GetMemoryStream().Position = 0L;
        return GetMemoryStream();
    }

    public override string ToString()
    {
        // The second field reports whether content is in memory; the third gives the in-memory
        // length or, without a stream, the content type.
        return string.Format(null, "FileName: {0}, Size: {1}, Description: {2}", GetName(), (GetMemoryStream() != null) ? "Memory" : "Physical", (GetMemoryStream() != null) ? GetMemoryStream().Length.ToString((IFormatProvider)null) : GetContentType());
    }
}
