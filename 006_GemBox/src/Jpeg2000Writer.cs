/*
 * Writes a JPEG 2000 file through a BoxWriter2 over the given stream as a fixed sequence of
 * length-prefixed boxes. Write first passes a buffer of codestreamLength bytes to
 * __n4880ace77d9d15bceb71efc1. It then writes a 12-byte opening box, the 20-byte file type box,
 * the header box, and the codestream box holding that buffer. The header box nests the image
 * header, the colour specification and, only when component depths differ, a per-component
 * bit-depth box. Write returns the number of bytes written before the codestream data.
 */
using System;
using System.IO;

internal sealed class Jpeg2000Writer
{
    private BoxWriter2 writer;
    private Stream stream;
    private readonly int width;
    private readonly int height;
    private readonly int componentCount;
    private readonly int[] bitsPerComponent;
    /// <summary>
    /// True when any component's bit depth differs from component 0; it decides the header box
    /// length, the depth byte in the image header and the return value of Write.
    /// </summary>
    private readonly bool hasVaryingBitDepth;
    private readonly int codestreamLength;

    public Jpeg2000Writer(Stream stream, int width, int height, int componentCount, int[] bitsPerComponent, int codestreamLength)
    {
        this.width = width;
        this.height = height;
        this.componentCount = componentCount;
        this.bitsPerComponent = bitsPerComponent;
        this.stream = stream;
        this.codestreamLength = codestreamLength;
        this.hasVaryingBitDepth = false;

        // bitsPerComponent needs at least one entry. With a single component the loop does not run
        // and the flag stays false.
        int firstBits = bitsPerComponent[0];
        for (int i = componentCount - 1; i > 0; i--)
        {
            if (bitsPerComponent[i] != firstBits)
                this.hasVaryingBitDepth = true;
        }
    }

    public int Write()
    {
        try
        {
            this.writer = new BoxWriter2(this.stream, false);
            byte[] codestream = new byte[this.codestreamLength];
            this.writer.__n4880ace77d9d15bceb71efc1(codestream, 0, this.codestreamLength);
            this.writer.__n803f49f41acd65df445ff77e(0);
            this.writer.__n26102db413c7c95f894c7de5(12);
            this.writer.__n26102db413c7c95f894c7de5(1783636000);
            this.writer.__n26102db413c7c95f894c7de5(218793738);
            WriteFileType();
            WriteHeaderBox();
            WriteCodestream(codestream);
            this.writer.__n00b9d43e9053911ae5693720();
        }
        catch (Exception ex)
        {
            // Any failure, including one from the writer calls, is rethrown with its message and
            // stack trace folded into the new message.
            throw new InvalidOperationException(ResourceStrings.GetString(-1865201992) + ex.Message + ResourceStrings.GetString(-1865241361) + ex.StackTrace);
        }

        // 85 = 12 (opening box) + 20 (file type) + 45 (header) + 8 (codestream box header). With
        // differing depths the bit-depth box adds 8 + componentCount, e.g. 3 components give 85 +
        // 3 + 8 = 96.
        if (this.hasVaryingBitDepth)
            return 85 + this.componentCount + 8;

        return 85;
    }

    public void WriteFileType()
    {
        this.writer.__n26102db413c7c95f894c7de5(20);
        this.writer.__n26102db413c7c95f894c7de5(1718909296);
        this.writer.__n26102db413c7c95f894c7de5(1785737760);
        this.writer.__n26102db413c7c95f894c7de5(0);
        this.writer.__n26102db413c7c95f894c7de5(1785737760);
    }

    public void WriteHeaderBox()
    {
        // 45 = 8 (this box's own length and type) + 22 (image header) + 15 (colour specification);
        // the bit-depth box adds 8 + componentCount.
        if (this.hasVaryingBitDepth)
            this.writer.__n26102db413c7c95f894c7de5(53 + this.componentCount);
        else
            this.writer.__n26102db413c7c95f894c7de5(45);

        this.writer.__n26102db413c7c95f894c7de5(1785737832);
        WriteImageHeader();
        WriteColorSpec();
        if (this.hasVaryingBitDepth)
            WriteBitsPerComponent();
    }

    public void WriteBitsPerComponent()
    {
        // Each depth is stored as one byte, less one, e.g. 8 bits becomes 7.
        this.writer.__n26102db413c7c95f894c7de5(8 + this.componentCount);
        this.writer.__n26102db413c7c95f894c7de5(1651532643);
        for (int i = 0; i < this.componentCount; i++)
            this.writer.__n511ebfabd31d59dd1d6150ea(this.bitsPerComponent[i] - 1);
    }

    public void WriteColorSpec()
    {
        // 15 = 8 header bytes + three single bytes + one 4-byte value, which is 16 for more than
        // one component and 17 otherwise.
        this.writer.__n26102db413c7c95f894c7de5(15);
        this.writer.__n26102db413c7c95f894c7de5(1668246642);
        this.writer.__n511ebfabd31d59dd1d6150ea(1);
        this.writer.__n511ebfabd31d59dd1d6150ea(0);
        this.writer.__n511ebfabd31d59dd1d6150ea(0);
        if (this.componentCount > 1)
        {
            this.writer.__n26102db413c7c95f894c7de5(16);
            return;
        }
        this.writer.__n26102db413c7c95f894c7de5(17);
    }

    public void WriteImageHeader()
    {
        // 22 bytes: the 8-byte header, height and width at 4 bytes each, a 2-byte component count
        // and four single bytes.
        this.writer.__n26102db413c7c95f894c7de5(22);
        this.writer.__n26102db413c7c95f894c7de5(1768449138);
        this.writer.__n26102db413c7c95f894c7de5(this.height);
        this.writer.__n26102db413c7c95f894c7de5(this.width);
        this.writer.__n6ee776702034f189887b0caf(this.componentCount);
        // 255 is written exactly when WriteBitsPerComponent will follow; otherwise the shared
        // depth is written less one.
        if (this.hasVaryingBitDepth)
            this.writer.__n511ebfabd31d59dd1d6150ea(255);
        else
            this.writer.__n511ebfabd31d59dd1d6150ea(this.bitsPerComponent[0] - 1);
        this.writer.__n511ebfabd31d59dd1d6150ea(7);
        this.writer.__n511ebfabd31d59dd1d6150ea(1);
        this.writer.__n511ebfabd31d59dd1d6150ea(0);
    }

    public void WriteCodestream(byte[] codestream)
    {
        // The length counts the 8 header bytes as well; the data is then written one byte at a
        // time.
        this.writer.__n26102db413c7c95f894c7de5(this.codestreamLength + 8);
        this.writer.__n26102db413c7c95f894c7de5(1785737827);
        for (int i = 0; i < this.codestreamLength; i++)
            this.writer.__n511ebfabd31d59dd1d6150ea(codestream[i]);
    }
}
