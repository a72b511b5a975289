/*
 * Reads a TIFF header in the given byte order, recording whether the file is BigTIFF and where its
 * first image file directory lies.
 */
using System.IO;

internal sealed class TiffReader2 : ats
{
    private bool isBigTiff;

    private ulong firstIfdOffset;

    public TiffReader2(Stream stream, ByteOrder2 byteOrderFormat)
        : base(stream, null)
    {
        // True for big endian.
        this.owk(byteOrderFormat == ByteOrder2.BigEndian);
    }

    public bool IsBigTiff()
    {
        return this.isBigTiff;
    }

    private void SetBigTiff(bool value)
    {
        this.isBigTiff = value;
    }

    public ulong GetFirstIfdOffset()
    {
        return this.firstIfdOffset;
    }

    private void SetFirstIfdOffset(ulong value)
    {
        this.firstIfdOffset = value;
    }

    /// <summary>
    /// Reads the header of the TIFF file stream.
    /// </summary>
    public void ReadHeader()
    {
        var version = this.oxe();

        // Version 42 is classic TIFF, and the first directory offset follows directly.
        if (version == 42)
        {
            this.SetBigTiff(false);
            this.SetFirstIfdOffset(this.oxd());
            return;
        }

        if (version == 43)
        {
            this.SetBigTiff(true);

            var offsetSize = this.oxe();
            var reserved = this.oxe();

            // BigTIFF requires an offset size of 8 and a zero reserved field; version 43 with
            // other values, like any other version, ends in an error.
            if (offsetSize == 8 && reserved == 0)
            {
                this.SetFirstIfdOffset(this.oxc());
                return;
            }
        }

        ThrowHelper3.ThrowUnknownError();
    }
}
