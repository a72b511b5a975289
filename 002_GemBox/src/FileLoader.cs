/// <summary>
/// Opens local files or remote URIs as streams and copies stream contents into memory. Absolute
/// non-file URIs go through WebRequest and come back wrapped in WebResponseStream; other paths go
/// through File.Open. ReadToMemory and ReadAllBytes handle three cases: a MemoryStream takes a
/// shortcut, a seekable stream is read once into a buffer sized from its Length, and any other
/// stream is copied with CopyAll.
/// </summary>
internal static class FileLoader
{
    public static bool CanConnect(System.Uri uri)
    {
        System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient();
        try
        {
            // Starts an asynchronous TCP connect and waits at most one second. A connect that
            // finishes in time is completed with EndConnect, which throws if the connection
            // failed, while a timeout returns false; the client is disposed on every path.
            System.IAsyncResult result = client.BeginConnect(uri.Host, uri.Port, null, null);
            if (result.AsyncWaitHandle.WaitOne(System.TimeSpan.FromSeconds(1.0)))
            {
                client.EndConnect(result);
                return true;
            }

            return false;
        }
        finally
        {
            client.Dispose();
        }
    }

    public static System.IO.Stream OpenStream(string url)
    {
        // Unlike OpenWebResponse, this sets no user agent, no accept header and no decompression
        // on the request.
        return new WebResponseStream(System.Net.WebRequest.Create(url).GetResponse());
    }

    private static WebResponseStream OpenWebResponse(System.Uri uri)
    {
        System.Net.WebRequest request = System.Net.WebRequest.Create(uri);
        System.Net.HttpWebRequest httpRequest = request as System.Net.HttpWebRequest;
        // Only HTTP requests receive the user agent, accept header and GZip, Deflate and Brotli
        // decompression; other request types are sent unchanged.
        if (httpRequest != null)
        {
            httpRequest.UserAgent = ResourceStrings.ResolveString(1898296449);
            httpRequest.Accept = ResourceStrings.ResolveString(1898179012);
            httpRequest.AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate | System.Net.DecompressionMethods.Brotli;
        }

        return new WebResponseStream(request.GetResponse());
    }

    public static System.IO.Stream OpenFileOrUri(string path, bool create, bool writable, out System.Uri uri)
    {
        // Absolute non-file URIs are fetched over the web; file URIs and relative paths fall
        // through to the file system.
        if (System.Uri.TryCreate(path, System.UriKind.Absolute, out uri) && !uri.IsFile)
        {
            return new WebResponseStream(System.Net.WebRequest.Create(uri).GetResponse());
        }

        if (uri == null)
        {
            // A relative path leaves uri null after the first TryCreate, so the URI is rebuilt
            // from the full path and the caller still receives an absolute form when it parses.
            System.Uri.TryCreate(System.IO.Path.GetFullPath(path), System.UriKind.Absolute, out uri);
        }

        // When create is set, FileMode.Create truncates any existing file. A writable stream lets
        // other handles only read, while a read-only stream lets them read and write.
        return System.IO.File.Open(path, create ? System.IO.FileMode.Create : System.IO.FileMode.Open, writable ? System.IO.FileAccess.ReadWrite : System.IO.FileAccess.Read, writable ? System.IO.FileShare.Read : System.IO.FileShare.ReadWrite);
    }

    public static System.IO.Stream OpenSeekable(string path, bool seekable)
    {
        System.Uri uri;
        if (System.Uri.TryCreate(path, System.UriKind.Absolute, out uri) && !uri.IsFile)
        {
            System.IO.Stream stream = OpenWebResponse(uri);
            // When the caller needs seeking and the response cannot seek, the body is buffered
            // into memory and the using block disposes the response stream.
            if (seekable && !stream.CanSeek)
            {
                using (System.IO.Stream source = stream)
                {
                    stream = ReadToMemory(source);
                }
            }

            return stream;
        }

        return System.IO.File.Open(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
    }

    public static System.IO.MemoryStream ReadToMemory(System.Uri uri)
    {
        using (WebResponseStream response = OpenWebResponse(uri))
        {
            return ReadToMemory((System.IO.Stream)response);
        }
    }

    public static System.IO.MemoryStream ReadToMemory(string path)
    {
        using (System.IO.Stream stream = OpenSeekable(path, false))
        {
            return ReadToMemory(stream);
        }
    }

    public static System.IO.MemoryStream ReadToMemory(System.IO.Stream stream)
    {
        Guard.ThrowIfNull(stream, ResourceStrings.ResolveString(1898439893));
        System.IO.MemoryStream memory = stream as System.IO.MemoryStream;
        if (memory != null)
        {
            // An incoming MemoryStream is rewound and returned as the same instance, not as a
            // copy, so disposing the result disposes the caller's stream.
            memory.Position = 0L;
            return memory;
        }

        if (stream.CanSeek)
        {
            // A seekable stream is read into one array sized from its Length and wrapped in a
            // MemoryStream that is not writable.
            byte[] buffer = new byte[stream.Length];
            StreamExtensions2.ReadBlock(stream, buffer);
            return new System.IO.MemoryStream(buffer, 0, buffer.Length, false);
        }

        memory = new System.IO.MemoryStream();
        CopyAll(stream, memory);
        memory.Position = 0L;
        return memory;
    }

    public static byte[] ReadAllBytes(System.IO.Stream stream)
    {
        Guard.ThrowIfNull(stream, ResourceStrings.ResolveString(1898439893));
        System.IO.MemoryStream memory = stream as System.IO.MemoryStream;
        if (memory != null)
        {
            // ToArray copies the whole content regardless of Position, whereas ReadToMemory hands
            // back the stream itself.
            return memory.ToArray();
        }

        System.IO.MemoryStream copy;
        if (stream.CanSeek)
        {
            byte[] buffer = new byte[stream.Length];
            StreamExtensions2.ReadBlock(stream, buffer);
            return buffer;
        }

        copy = new System.IO.MemoryStream();
        try
        {
            CopyAll(stream, copy);
            return copy.ToArray();
        }
        finally
        {
            if (copy != null)
            {
                copy.Dispose();
            }
        }
    }

    public static void CopyStreamPreservingPosition(System.IO.Stream source, System.IO.Stream target)
    {
        Guard.ThrowIfNull(source, ResourceStrings.ResolveString(1898445531));
        Guard.ThrowIfNull(target, ResourceStrings.ResolveString(1898444829));
        // Rewinds a seekable source before copying so that all of its content is copied, and again
        // afterwards so that it can be read from the start; a non-seekable source is copied from
        // its current position.
        if (source.CanSeek)
        {
            source.Seek(0L, System.IO.SeekOrigin.Begin);
        }

        CopyAll(source, target);
        if (source.CanSeek)
        {
            source.Seek(0L, System.IO.SeekOrigin.Begin);
        }
    }

    public static void CopyAll(System.IO.Stream source, System.IO.Stream target)
    {
        source.CopyTo(target);
    }

    public static void ReadFully(System.IO.Stream stream, byte[] buffer, int offset, int count)
    {
        int total = 0;
        while (total < count)
        {
            // Loops because Read may return fewer bytes than requested. It stops at end of stream
            // without reporting it, so fewer than count bytes may have been filled.
            int read = stream.Read(buffer, total + offset, count - total);
            if (read == 0)
            {
                break;
            }

            total += read;
        }
    }
}
