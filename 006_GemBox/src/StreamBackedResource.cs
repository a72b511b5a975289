/*
 * An in-memory resource pairing a name with a MemoryStream that it reads, writes and copies.
 * ReadFrom and WriteTo leave the stream rewound to position 0, so repeated writes and Clone give
 * the full content.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Diagnostics.Tracing;
using System.IO;

internal sealed class StreamBackedResource : IStreamCopyable
{
    private string resourceName;
    private MemoryStream content;

    public StreamBackedResource(string resourceName) => this.SetResourceName(resourceName);

    [System.Runtime.CompilerServices.SpecialName]
    public string GetResourceName() => this.resourceName;

    private void SetResourceName(string value) => this.resourceName = value;

    public MemoryStream Content
    {
        get => this.content;
        private set => this.content = value;
    }

    /// <summary>
    /// The copy is made by writing into a fresh MemoryStream, rewinding it and reading it back, so
    /// the copy's content comes through ReadFrom.
    /// </summary>
    public IStreamCopyable Clone()
    {
        var copy = new StreamBackedResource(this.GetResourceName());
        var buffer = new MemoryStream();
        this.WriteTo(buffer);
        buffer.Position = 0;
        copy.ReadFrom(buffer);
        return copy;
    }

    public void ReadFrom(Stream stream)

    {
        this.Content = DocumentPartCopier.apll(stream);
        this.Content.Position = 0;
    }

    public void WriteTo(Stream stream)
    {
        // With no content loaded, nothing is written.
        if (this.Content == null)

        {
            return;
        }

        this.Content.Position = 0;
        this.Content.CopyTo(stream);
        // The stream is rewound after copying so the next reader starts from the beginning.
        this.Content.Position = 0;
    }

    /// <summary>
    /// The given stream is adopted as it is, without copying or rewinding, and replaces the name.
    /// </summary>
    public void SaveTo(MemoryStream stream,
        string name)
    {
        this.Content = stream;
        this.SetResourceName(name);
    }
}
