/*
 * Base class that keeps the stream passed at construction and exposes it only to derived classes.
 */
using System.IO;

#nullable disable
internal abstract class StreamHolderBase
{
    private readonly System.IO.Stream __Stream;

    internal StreamHolderBase(System.IO.Stream stream)
    {
        this.__Stream = stream;
    }

    protected System.IO.Stream GetBaseStream() => this.__Stream;
}
#nullable restore
