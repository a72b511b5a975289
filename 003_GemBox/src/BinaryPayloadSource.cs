/*
 * Abstract source of binary data that reports whether it is compressed and yields its content as
 * one array or as a list of chunks.
 */
using System.Collections.Generic;

internal abstract class BinaryPayloadSource {

    public abstract bool IsCompressed();

    public abstract byte[] GetBytes();

    public abstract IList<byte[]> GetChunks();

}
