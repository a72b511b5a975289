/*
 * A source backed by a URI. Its name comes from UriHelper.GetPartExtension, its last-modified time
 * is a fixed minimum, and each OpenStream call sends a new WebRequest and returns the response
 * stream for the caller to read.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;

internal sealed class UriStreamSource : FontBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Uri uri;

    internal UriStreamSource(Uri uri)
    {
        this.uri = uri;
    }

    internal override Uri GetUri()
    {
        return uri;
    }

    internal override string GetFileName()
    {
        return UriHelper.GetPartExtension(uri);
    }

    internal override DateTime GetLastModified()
    {
        return DateTime.MinValue.ToUniversalTime();
    }

    internal override Stream OpenStream()
    {
        return WebRequest.Create(uri).GetResponse().GetResponseStream();
    }
}
