/*
 * Serves content from a file path. GetUri builds an absolute Uri once and caches it, throwing for
 * a relative path. The name is the file extension, and the timestamp and stream are read from the
 * file system on each call.
 */
using System;
using System.Diagnostics;
using System.IO;

sealed class FileStreamSource : StreamSource
{
   readonly string filePath;
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   Uri uri;

   internal FileStreamSource(string filePath) { this.filePath = filePath; }

   internal override Uri GetUri() => uri ?? (uri = new Uri(filePath, UriKind.Absolute));

   internal override string GetName() => Path.GetExtension(filePath);

   internal override DateTime GetLastModified() => File.GetLastWriteTimeUtc(filePath);

   internal override Stream OpenStream() => File.OpenRead(filePath);
}
