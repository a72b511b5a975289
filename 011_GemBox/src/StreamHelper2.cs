/// <summary>
/// Opens a path or absolute URI as a stream, or copies a stream into memory. Absolute URIs that are
/// not file URIs are fetched with WebRequest, and anything else is opened as a local file. Every
/// Buffer overload ends in Buffer(Stream), which picks how to copy by stream type and seekability.
/// </summary>
internal static class StreamHelper2 {
    private static System.IO.Stream OpenStream(System.Uri uri) {
        return System.Net.WebRequest.Create(uri).GetResponse().GetResponseStream();
    }
    public static System.IO.Stream OpenStream(string path, bool requireSeekable) {
        System.Uri uri;
        // Relative paths and file: URIs go to File.Open. FileShare.ReadWrite lets other handles
        // keep the file open for writing.
        if (System.Uri.TryCreate(path, System.UriKind.Absolute, out uri) && !uri.IsFile) {
            System.IO.Stream stream = OpenStream(uri);
            if (requireSeekable && !stream.CanSeek) {
                // The network stream is disposed once its content is in memory, and the caller
                // gets the MemoryStream.
                using (System.IO.Stream source = stream) {
                    stream = Buffer(source);
                }
            }
            return stream;
        }
        return System.IO.File.Open(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
    }
    public static System.IO.MemoryStream Buffer(System.Uri uri) {
        using (System.IO.Stream stream = OpenStream(uri)) {
            return Buffer(stream);
        }
    }
    public static System.IO.MemoryStream Buffer(string path) {
        using (System.IO.Stream stream = OpenStream(path, false)) {
            return Buffer(stream);
        }
    }
    public static System.IO.MemoryStream Buffer(System.IO.Stream stream) {
        Guard2.NotNull(stream, StringTable.Get(-1060723926));
        System.IO.MemoryStream memory = stream as System.IO.MemoryStream;
        if (memory != null) {
            // A MemoryStream comes back as the same instance, only rewound, so the caller shares
            // it rather than getting a copy.
            memory.Position = 0L;
            return memory;
        }
        if (stream.CanSeek) {
            // Reading starts at the current position into an array sized by Length. If the stream
            // ends early, the tail stays zero, and the result is a non-writable MemoryStream over
            // the whole array.
            byte[] data = new byte[stream.Length];
            int total = 0;
            int read;
            while (total < data.Length && (read = stream.Read(data, total, data.Length - total)) > 0) {
                total += read;
            }
            return new System.IO.MemoryStream(data, 0, data.Length, false);
        }
        memory = new System.IO.MemoryStream();
        stream.CopyTo(memory);
        memory.Position = 0L;
        return memory;
    }
    public static void CopyStream(System.IO.Stream source, System.IO.Stream destination) {
        Guard2.NotNull(source, StringTable.Get(-1060715232));
        Guard2.NotNull(destination, StringTable.Get(-1060714902));
        if (source.CanSeek) {
            // Rewinding before the copy takes in the whole content whatever the earlier position
            // was. Rewinding after leaves the source at its start.
            source.Seek(0L, System.IO.SeekOrigin.Begin);
        }
        source.CopyTo(destination);
        if (source.CanSeek) {
            source.Seek(0L, System.IO.SeekOrigin.Begin);
        }
    }
}
