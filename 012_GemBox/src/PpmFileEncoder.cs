/*
 * Writes three chosen components of a ChannelLayout into a binary PPM (P6) file. The constructor
 * validates the components, opens the stream and writes the header; each row write then seeks to
 * that row's byte position and stores interleaved 8-bit RGB samples. abkb and abkc end up holding
 * the width and height written into the header, and every file offset is headerLength +
 * 3·(abkb·row + column). The finishing method pads the file to its full size with zero bytes and
 * disposes the stream, after which the encoder holds no stream.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class PpmFileEncoder : ImageWriter
{
    private Stream stream;
    private int headerLength;
    private readonly int[] levelShifts = new int[3];
    private byte[] buffer;
    private readonly int[] components = new int[3];
    private readonly int[] fractionBits = new int[3];

    private IntGrid block = new IntGrid();

    public PpmFileEncoder(FileHandle file, ChannelLayout layout, int red, int green, int blue)
    {
        // Each component index must lie within the layout count from __n3466b9b6fd2b3e919725231f.
        // Its __nfdac477550f05f575b15600e value, used below as a bit count, may not exceed 8, so
        // every sample fits in a byte.
        if (
            (red < 0) || (red >= layout.__n3466b9b6fd2b3e919725231f()) || (green < 0) || (green >= layout.__n3466b9b6fd2b3e919725231f()) ||
            (blue < 0) || (blue >= layout.__n3466b9b6fd2b3e919725231f()) || (layout.__nfdac477550f05f575b15600e(red) > 8) ||
            (layout.__nfdac477550f05f575b15600e(green) > 8) || (layout.__nfdac477550f05f575b15600e(blue) > 8)
        )
        {
            throw new ArgumentException(StringResources.GetString(1104380807));
        }

        // abkb and abkc first hold the red component's values as scratch, and green and blue must
        // match them. Both are then overwritten with the layout-wide values that become the header
        // width and height.
        abkb = layout.__nd47fb0061596e32dc01c263b(red);
        abkc = layout.__nd9674424c9ffa12eb1e72695(red);
        if (
            (abkb != layout.__nd47fb0061596e32dc01c263b(green)) || (abkb != layout.__nd47fb0061596e32dc01c263b(blue)) ||
            (abkc != layout.__nd9674424c9ffa12eb1e72695(green)) || (abkc != layout.__nd9674424c9ffa12eb1e72695(blue))
        )
        {
            throw new ArgumentException(StringResources.GetString(1104380839));
        }

        abkb = layout.__n92f8d4e515a0b62644737467();
        abkc = layout.__n29b7049c72196e47b4e894bc();
        if (file.__n93e621bc2d94e48ae08e48eb() && !file.__neb1c716f8a01ab9a3013e442())
        {
            throw new IOException(StringResources.GetString(1104380578));
        }

        this.stream = FileSystemHelper.te.jsh(file, StringResources.GetString(1104380615));
        abka = layout;
        components[0] = red;
        components[1] = green;
        components[2] = blue;
        fractionBits[0] = layout.__nf613568093224c07fc163260(red);
        fractionBits[1] = layout.__nf613568093224c07fc163260(green);
        fractionBits[2] = layout.__nf613568093224c07fc163260(blue);
        // The level shift is half the sample range, 1 << (bits−1). For 8 bits it is 128, so signed
        // samples −128..127 map to 0..255.
        levelShifts[0] = 1 << (layout.__nfdac477550f05f575b15600e(red) - 1);
        levelShifts[1] = 1 << (layout.__nfdac477550f05f575b15600e(green) - 1);
        levelShifts[2] = 1 << (layout.__nfdac477550f05f575b15600e(blue) - 1);
        WriteHeader();
    }

    public PpmFileEncoder(string path, ChannelLayout layout, int red, int green, int blue) : this(FileStreamFactory.amgl(path), layout, red, green, blue)
    {
    }

    public override void __n180ddbc2cbddc5c88bc02242()
    {
        // The expected size is 3 bytes per pixel plus the header: width 4, height 2 and an 11-byte
        // header give 35. A shorter file is zero-padded to that size, and the countdown loop does
        // nothing when the file is already longer.
        if (this.stream.Length != ((3 * abkb * abkc) + this.headerLength))
        {
            this.stream.Seek(this.stream.Length, SeekOrigin.Begin);
            for (int i = (3 * abkb * abkc) + this.headerLength - (int)this.stream.Length; i > 0; i--)
            {
                this.stream.WriteByte((byte)0);
            }
        }

        this.stream.Dispose();
        abka = null;
        stream = null;
        block = null;
    }

    public override void __n200bdcc892499dbf454b52e3()
    {
        // Only the row buffer is released; the next row write reallocates it because it checks for
        // null.
        this.buffer = null;
    }

    public override void __nab2e9b9d187eca79d2be7125(int x, int y, int width, int height)
    {
        int bufferIndex;
        int component;
        int sampleIndex;
        int row;
        int value;
        int maxValue;
        int shift;
        int levelShift;

        // The offsets are derived from the red component alone and applied to all three
        // components.
        int offsetX = abka.__n73de59b2ec84d6df783c5e76(components[0]) - (int)Math.Ceiling((double)abka.__na3de2b18d95fe3dd8e232361() / abka.__n5a991d97d78b43cb830924e0(components[0]));
        int offsetY = abka.__n6e97a54690f3c696c8fbe25f(components[0]) - (int)Math.Ceiling((double)abka.__nd0245a1693084dda2dd2e548() / abka.__na7257ceea38c0eebaf8c8214(components[0]));

        // A cached sample array shorter than the row width is dropped rather than reused.
        if ((this.block.Data != null) && (this.block.Data.Length < width))
        {
            this.block.Data = null;
        }

        // The buffer holds one row as interleaved RGB at 3 bytes per pixel, and it only ever
        // grows.
        if ((this.buffer == null) || (this.buffer.Length < (3 * width)))
        {
            this.buffer = new byte[3 * width];
        }

        for (row = 0; row < height; row++)
        {
            for (component = 0; component < 3; component++)
            {
                maxValue = (1 << abka.__nfdac477550f05f575b15600e(components[component])) - 1;
                levelShift = levelShifts[component];
                this.block.Width = x;
                this.block.Height = y + row;
                this.block.Channels = width;
                this.block.TileSize = 1;
                // The block request repeats for as long as the returned block reports IsSigned.
                do
                {
                    this.block = (IntGrid)abka.__n7276e8f91387220e40de1613(this.block, components[component]);
                }
                while (this.block.IsSigned);

                shift = fractionBits[component];
                if (shift == 0)
                {
                    // Fills backwards from the last pixel: bufferIndex starts at
                    // 3·width−3+component and steps down by 3. With width 2, green lands at index
                    // 4 and then 1, while samples run from Samples+1 down to Samples.
                    sampleIndex = (this.block.Samples + width) - 1;
                    bufferIndex = (((3 * width) - 1) + component) - 2;
                    while (bufferIndex >= 0)
                    {
                        value = this.block.Data[sampleIndex] + levelShift;
                        // Shifted values are clamped to 0..maxValue before the byte cast, so
                        // out-of-range samples saturate instead of wrapping.
                        buffer[bufferIndex] = (byte)(value < 0 ? 0 : (value > maxValue ? maxValue : value));
                        bufferIndex -= 3;
                        sampleIndex--;
                    }
                }
                else
                {
                    sampleIndex = (this.block.Samples + width) - 1;
                    bufferIndex = (((3 * width) - 1) + component) - 2;
                    while (bufferIndex >= 0)
                    {
                        value = FileSystemHelper.jrt(this.block.Data[sampleIndex], shift) + levelShift;
                        buffer[bufferIndex] = (byte)(value < 0 ? 0 : (value > maxValue ? maxValue : value));
                        bufferIndex -= 3;
                        sampleIndex--;
                    }
                }
            }

            // Example: with an 11-byte header, abkb 4, y+offsetY+row equal to 1 and x+offsetX
            // equal to 0, the row starts at byte 11 + 3·4 = 23.
            stream.Seek(headerLength + (3 * ((abkb * (y + offsetY + row)) + x + offsetX)), SeekOrigin.Begin);
            this.stream.Write(this.buffer, 0, 3 * width);
        }
    }

    public override void __nab2e9b9d187eca79d2be7125()
    {
        int tile = abka.__n9feb8c7340a072c323aba690();
        int width = abka.__ndd9fb61f52a1082f72ff1957(tile, 0);
        int height = abka.__nce1a23180f3e33e16406cbd2(tile, 0);

        // Writes the whole tile in strips of 64 rows; a height of 150 gives strips of 64, 64 and
        // 22 rows.
        for (int i = 0; i < height; i += 0x40)
        {
            this.__nab2e9b9d187eca79d2be7125(0, i, width, height - i < 0x40 ? height - i : 0x40);
        }
    }

    private void WriteHeader()
    {
        stream.Seek(0, SeekOrigin.Begin);
        stream.WriteByte(0x50); // P
        stream.WriteByte(0x36); // 6
        stream.WriteByte(0x0A); // \n
        // headerLength counts every header byte so row offsets can skip it. ASCII digits are one
        // byte each in UTF-8; a 4×2 image gives an 11-byte header.
        headerLength = 3;
        byte[] b;
        string s = Convert.ToString(abkb);
        b = System.Text.Encoding.UTF8.GetBytes(s);
        for (int i = 0; i < b.Length; i++)
        {
            stream.WriteByte(b[i]);
            headerLength++;
        }

        stream.WriteByte(0x20); // <space>
        headerLength++;
        s = Convert.ToString(abkc);
        b = System.Text.Encoding.UTF8.GetBytes(s);
        for (int i = 0; i < b.Length; i++)
        {
            stream.WriteByte(b[i]);
            headerLength++;
        }

        stream.WriteByte(0x0A); // \n
        stream.WriteByte(0x32); // 2
        stream.WriteByte(0x35); // 5
        stream.WriteByte(0x35); // 5
        stream.WriteByte(0x0A); // \n
        headerLength += 5;
    }

    public override string ToString()
    {
        return StringResources.GetString(1104380909) + abkb.ToString() + StringResources.GetString(1104342040) + abkc.ToString() + StringResources.GetString(1104380678) + components[0].ToString() + StringResources.GetString(1104334560) + components[1].ToString() + StringResources.GetString(1104334560) + components[2].ToString() + StringResources.GetString(1104380444) + stream.ToString();
    }
}
