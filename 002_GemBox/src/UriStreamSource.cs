/*
 * Serves content addressed by a URI. The name is the part extension from PackUriHelpers, and the
 * last-modified time is always DateTime.MinValue as UTC. Each OpenStream sends a new WebRequest
 * and returns its response stream.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;

sealed class UriStreamSource : StreamSource
{
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   readonly Uri uri;

   internal UriStreamSource(Uri uri) { this.uri = uri; }

   internal override Uri GetUri() => uri;

   internal override string GetName() => PackUriHelpers.GetPartExtension(uri);

   internal override DateTime GetLastModified() => DateTime.MinValue.ToUniversalTime();

   internal override Stream OpenStream() => WebRequest.Create(uri).GetResponse().GetResponseStream();
}
