/*
 * Stores a square grid of on/off modules as a list of BitArray rows and converts it to and from a
 * compact byte format. The format is a five-byte header ("QRR", a zero byte, then the module
 * count) followed by the modules packed row by row, eight per byte, with the first module in the
 * high bit. Header and body may then be wrapped together in Deflate or GZip. Version and module
 * count are tied by count = 21 + 4 × (version − 1). Encode and the byte-array constructor mirror
 * each other, so the output of one with a given compression type is the input of the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using ModuleRows = System.Collections.Generic.List<System.Collections.BitArray>;

internal sealed class ChartSeries
{
    /// <summary>
    /// Row i holds the column bits of row i. Both constructors make Count rows, each Count bits
    /// long, and the padding arithmetic in Encode relies on that square shape.
    /// </summary>
    private ModuleRows rows;
    private int version;

    /// <summary>
    /// Builds an all-false grid sized from the version. For example, version 1 gives 21 rows of 21
    /// bits and version 2 gives 25 by 25.
    /// </summary>
    public ChartSeries(int version)
    {
        this.SetVersion(version);
        int moduleCount = GetModuleCount(version);
        this.SetRows(new List<BitArray>());
        for (int i = 0; i < moduleCount; i++)
            this.GetRows().Add(new BitArray(moduleCount));
    }

#pragma warning disable INTL0008, S2479, MA0140, CA1041, CA1806

    /// <summary>
    /// Uncompressed input is parsed as given. Input that is too short makes the List indexer throw
    /// ArgumentOutOfRangeException, and too few bits make Queue.Dequeue throw
    /// InvalidOperationException.
    /// </summary>
    public ChartSeries(byte[] data, CompressionType compressionType)
    {
        var dataList = new List<byte>(data);

        if (compressionType == CompressionType.Deflate)
        {
            using var inputStream = new MemoryStream(dataList.ToArray());
            using var decompressedStream = new MemoryStream();
            using (var decompressionStream = new DeflateStream(inputStream, CompressionMode.Decompress))
                CopyStream(decompressionStream, decompressedStream);
            // The inflated payload replaces the input before any header parsing, because Encode
            // compresses the header together with the body.
            dataList = new(decompressedStream.ToArray());
        }
        else if (compressionType == CompressionType.GZip)
        {
            using var inputStream = new MemoryStream(dataList.ToArray());
            using var decompressedStream = new MemoryStream();
            using (var decompressionStream = new GZipStream(inputStream, CompressionMode.Decompress))
                CopyStream(decompressionStream, decompressedStream);
            dataList = new(decompressedStream.ToArray());
        }

        // Checking the "QRR" header.
        if (dataList[0] != 'Q' || dataList[1] != 'R' || dataList[2] != 'R')
            throw new Exception(ResourceStrings.GetString(-1865240295));

        // Getting the module count from the header.
        int moduleCount = dataList[4];

        // Removing the header bytes.
        dataList.RemoveRange(0, 5);

        // Example: a count byte of 25 gives (25 − 21) / 4 + 1 = 2. Integer division rounds other
        // counts down, while the grid itself is still sized from the count read from the header.
        this.SetVersion((moduleCount - 21) / 4 + 1);  // Converting from module count to version.

        // Each bit contains one module.
        var bitQueue = new Queue<bool>(8 * dataList.Count);
        foreach (byte value in dataList)
        {
            // Bits are taken high bit first, matching Encode's packing. Padding bits at the end
            // are left unread in the queue.
            for (int j = 7; j >= 0; j--)
                bitQueue.Enqueue((value & (1 << j)) != 0);
        }

        // Filling the module matrix.
        this.SetRows(new(moduleCount));
        // The grid is filled row-major, so bit k of the stream lands at row k / count, column k %
        // count.
        for (int i = 0; i < moduleCount; i++)
        {
            this.GetRows().Add(new(moduleCount));
            for (int j = 0; j < moduleCount; j++)
                this.GetRows()[i][j] = bitQueue.Dequeue();
        }
    }

    public ModuleRows GetRows() => this.rows;

    public void SetRows(ModuleRows value) => this.rows = value;

    /// <summary>
    /// Copies in 16 KB chunks until Read returns 0, which marks the end of the source stream.
    /// </summary>
    private static void CopyStream(Stream from, Stream to)
    {
        byte[] buffer = new byte[16 * 1024];
        int read;
        while ((read = from.Read(buffer, 0, buffer.Length)) > 0)
            to.Write(buffer, 0, read);
    }

    /// <summary>
    /// Output layout: header, then all modules row-major packed into bytes. The whole array, header
    /// included, is then optionally compressed.
    /// </summary>
    public byte[] Encode(CompressionType compressionType)
    {
        // Header structure: "QRR" + 0x00 + module count.
        var data = new List<byte> { (byte)'Q', (byte)'R', (byte)'R', 0x00, (byte)GetRows().Count };

        // Bits are queued as 0/1 ints so the packing loop can shift them into place. Example: 21
        // rows give 441 bits; 441 % 8 = 1, so seven zero bits are appended, giving 448 bits, or 56
        // bytes.
        var bitQueue = new Queue<int>();
        foreach (var row in GetRows())
            foreach (bool value in row)
                bitQueue.Enqueue(value ? 1 : 0);

        // Filling the other bits to the last byte if the total quantity of bits is not a multiple of 8.
        for (int i = 0; i < 8 - GetRows().Count * GetRows().Count % 8; i++)
            bitQueue.Enqueue(0);

        // Packaging 8 bits into one byte.
        while (bitQueue.Count > 0)
        {
            byte currentByte = 0;
            // i counts down from 7 so the first queued bit becomes the byte's high bit, as the
            // byte-array constructor expects.
            for (int i = 7; i >= 0; i--)
                currentByte += (byte)(bitQueue.Dequeue() << i);
            data.Add(currentByte);
        }

        var binaryData = data.ToArray();

        // Compressing the data.
        if (compressionType == CompressionType.Deflate)
        {
            using var inputStream = new MemoryStream();
            // Disposing the compression stream before ToArray flushes its final block into the
            // memory stream.
            using (var compressionStream = new DeflateStream(inputStream, CompressionMode.Compress))
                compressionStream.Write(binaryData, 0, binaryData.Length);
            binaryData = inputStream.ToArray();
        }
        else if (compressionType == CompressionType.GZip)
        {
            using var inputStream = new MemoryStream();
            // leaveOpen is true here. MemoryStream.ToArray also works on a closed stream, which
            // the Deflate branch relies on.
            using (var compressionStream = new GZipStream(inputStream, CompressionMode.Compress, true))
                compressionStream.Write(binaryData, 0, binaryData.Length);
            binaryData = inputStream.ToArray();
        }

        return binaryData;
    }
#pragma warning restore INTL0008, S2479, MA0140, CA1041, CA1806

    public int GetVersion() => this.version;

    private void SetVersion(int value) => this.version = value;

    /// <summary>
    /// This is the inverse of the formula in the byte-array constructor: version 1 gives 21
    /// modules, and each further version adds 4.
    /// </summary>
    private static int GetModuleCount(int version) => 21 + (version - 1) * 4;

    public enum CompressionType
    {
        /// <summary>
        /// The plain uncompressed binary data is stored.
        /// </summary>
        Uncompressed,

        /// <summary>
        /// The data is compressed using deflate method.
        /// </summary>
        Deflate,

        /// <summary>
        /// The data is compressed using GZip method.
        /// </summary>
        GZip
    }
}
