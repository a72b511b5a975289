/// <summary>
/// Computes the SHA-256 digest of a stream's content and renders it as hex text.
/// </summary>
internal static class StreamHashExtensions {
    public static string ToHexString(this System.IO.Stream stream) {
        // BitConverter.ToString yields uppercase hex pairs with separators between them. Every
        // occurrence of a resource string is then replaced with nothing.
        return System.BitConverter.ToString(ComputeSha256(stream)).Replace(ResourceStrings.ResolveString(1898408509), string.Empty);
    }
    public static byte[] ComputeSha256(this System.IO.Stream stream) {
        if (stream == null) {
            throw new System.ArgumentNullException(ResourceStrings.ResolveString(1898173342));
        }
        using (System.Security.Cryptography.SHA256 sha256 = System.Security.Cryptography.SHA256.Create()) {
            long originalPosition = 0L;
            bool canSeek = stream.CanSeek;
            // A seekable stream is hashed in place from position 0, whatever its current position,
            // and then returned to that position. Any other stream is copied from its current
            // position into memory and hashed, the copy is disposed, and the source is left read
            // to its end.
            System.IO.Stream source = canSeek ? stream : CopyToMemoryStream(stream);
            if (canSeek) {
                originalPosition = stream.Position;
            }
            source.Position = 0L;
            byte[] hash = sha256.ComputeHash(source);
            if (canSeek) {
                stream.Seek(originalPosition, System.IO.SeekOrigin.Begin);
            } else {
                source.Dispose();
            }
            return hash;
        }
    }
    private static System.IO.MemoryStream CopyToMemoryStream(System.IO.Stream stream) {
        System.IO.MemoryStream copy = new System.IO.MemoryStream();
        stream.CopyTo(copy);
        copy.Position = 0L;
        return copy;
    }
}
