/*
 * Parses an image header made of two magic bytes, a primary and a secondary number, and a skipped
 * maximum value, with whitespace or comments between them. It then serves pixel samples as three
 * integer planes, one per component, read straight from a seekable stream. The position field
 * counts consumed bytes, so after the header it marks the start of the pixel data. Region requests
 * decode all three components in one pass into shared buffers. Later requests inside the cached
 * block reuse those buffers. ApplyAdvance copies the decoded values into the caller's own array.
 * Reset releases the stream and the buffers.
 */
using System;
using System.IO;

/// <summary>
/// Use it for 24-bit color with no alpha images.
/// </summary>
internal sealed class PpmReader : TextMetricsBase
{
    private Stream stream;
    /// <summary>
    /// Bytes consumed so far; after the header it is the offset of the first sample byte, and every
    /// later seek starts from it.
    /// </summary>
    private int position;
    private int bitDepth;

    /// <summary>
    /// Both of these constructors open the source through ByteText.heq.bomp with the same resource
    /// string, then parse the header through the Stream constructor.
    /// </summary>
    public PpmReader(StreamSource2 source) : this(ByteText.heq.bomp(source, ResourceStrings.GetString(-1865225269))) { }

    public PpmReader(string filename) : this(ByteText.heq.bomp(filename, ResourceStrings.GetString(-1865225269))) { }

    /// shared allocation
    private int[][] buffers = new int[3][];
    /// shared allocation
    private IntegerMatrix bufferedBlock = new IntegerMatrix();
    /// <summary>
    /// Holds the three bytes per pixel for one row segment of a region.
    /// </summary>
    private byte[] lineBuffer;
    /// <summary>
    /// Reusable region that stands in for requests whose colour type is not 3.
    /// </summary>
    private IntegerMatrix convertedBlock;

    public PpmReader(Stream input)
    {
        stream = input;
        // The header is read in this order: magic bytes, primary, secondary, then the maximum. The
        // last ReadDecimal also consumes the one separator byte after the maximum, so position
        // ends on the first sample byte.
        ReadMagicNumber();
        SkipWhitespaceAndComments();
        this.primary = ReadDecimal();
        SkipWhitespaceAndComments();
        this.secondary = ReadDecimal();
        SkipWhitespaceAndComments();
        ReadDecimal(); // Skip the maximum grey or rgb color
        // Every image is treated as three components of 8 bits, whatever maximum value the header
        // gave.
        this.tertiary = 3;
        this.bitDepth = 8;
    }

    /// <summary>
    /// Subtracted from every sample byte and shared by all instances; with 128, a byte of 0 becomes
    /// -128 and 255 becomes 127.
    /// </summary>
    public static int Bias = 128;

    public override void Reset()
    {
        // Disposes the stream and drops the planes and line buffer; bufferedBlock and
        // convertedBlock keep their last geometry.
        this.stream.Dispose();
        this.stream = null;
        this.buffers[0] = null;
        this.buffers[1] = null;
        this.buffers[2] = null;
        this.lineBuffer = null;
    }

    /// <summary>
    /// Returns the number of bits per pixel in a specific component.
    /// </summary>
    /// <param name="component">The component whose bits per pixel will be returned.</param>
    /// <returns>The number of bits per pixel in a specific component.</returns>
    public override int GetAdvance(int component)
    {
        // Only components 0 to 2 are accepted, and the same check guards each per-component
        // member.
        if (component < 0 || component > 2)
            throw new ArgumentException();

        return this.bitDepth;
    }

    /// <summary>
    /// Returns the number of bits of alpha channel of the specified component.
    /// </summary>
    /// <param name="component">ColorSpace component for which the number of alpha bits is desired.</param>
    /// <returns>The number of bits of alpha channel for the indicated component.</returns>
    public override int GetIndex(int component)
    {
        if (component < 0 || component > 2)
            throw new ArgumentException();

        return 0;
    }

    /// <summary>
    /// Returns the requested region as an Raster object in the parameter.
    /// </summary>
    /// <param name="region">The readed regions</param>
    /// <param name="component">The component for which this operation is to be performed.</param>
    /// <returns>The decoded Raster.</returns>
    public override ImageHeaderBase __n38f5fce3cedd175d357e6118(ImageHeaderBase region, int component)
    {
        if (component < 0 || component > 2)
            throw new ArgumentException();

        // For other colour types the decoded data goes into the reusable convertedBlock, not into
        // the caller's region, so only the returned object carries it.
        if (region.GetColorType() != 3)
        {
            if (this.convertedBlock == null)
            {
                this.convertedBlock = new IntegerMatrix(region.Depth, region.Width, region.Height, region.Stride);
            }
            else
            {
                this.convertedBlock.Depth = region.Depth;
                this.convertedBlock.Width = region.Width;
                this.convertedBlock.Height = region.Height;
                this.convertedBlock.Stride = region.Stride;
            }
            region = this.convertedBlock;
        }

        // The code treats Depth as the first column, Height as the column count, Width as the
        // first row and Stride as the row count. The data is read again when the component has no
        // buffer yet, or when the request starts before, or ends past, the cached block in either
        // direction.
        if (this.buffers[component] == null || this.bufferedBlock.Depth > region.Depth || this.bufferedBlock.Width > region.Width || this.bufferedBlock.Depth + this.bufferedBlock.Height < region.Depth + region.Height || this.bufferedBlock.Width + this.bufferedBlock.Stride < region.Width + region.Stride)
        {
            // Read and decode as much data as possible
            // Resize the buffer if necessary
            if (this.buffers[component] == null || this.buffers[component].Length < region.Height * region.Stride)
            {
                this.buffers[component] = new int[region.Height * region.Stride];
            }
            region.SetRawData(this.buffers[component]);

            // The other two planes are grown as well, because one pass over the pixel bytes fills
            // all three.
            int i2 = (component + 1) % 3;
            if (this.buffers[i2] == null || this.buffers[i2].Length < region.Height * region.Stride)
            {
                this.buffers[i2] = new int[region.Height * region.Stride];
            }
            i2 = (component + 2) % 3;
            if (this.buffers[i2] == null || this.buffers[i2].Length < region.Height * region.Stride)
            {
                this.buffers[i2] = new int[region.Height * region.Stride];
            }

            this.bufferedBlock.Depth = region.Depth;
            this.bufferedBlock.Width = region.Width;
            this.bufferedBlock.Height = region.Height;
            this.bufferedBlock.Stride = region.Stride;

            if (this.lineBuffer == null || this.lineBuffer.Length < 3 * region.Height)
                this.lineBuffer = new byte[3 * region.Height];

            int v2, k;

            int[] intOut = this.buffers[0];
            int[] intOut2 = this.buffers[1];
            int[] intOut3 = this.buffers[2];
            try
            {
                int integer3 = region.Width + region.Stride;

                // Each row seeks to its start plus the first column, with primary used as pixels
                // per row; e.g. primary 640, row 2 and Depth 10 give position + 3840 + 30.
                for (i2 = region.Width; i2 < integer3; i2++)
                {
                    this.stream.Seek(this.position + i2 * 3 * this.primary + 3 * region.Depth, SeekOrigin.Begin);
                    this.stream.Read(this.lineBuffer, 0, 3 * region.Height);
                    // Rows are packed Height apart and filled from their last index backwards;
                    // e.g. the second row with Height 4 fills indices 7 down to 4.
                    k = (i2 - region.Width) * region.Height + (region.Height - 1);
                    v2 = 3 * region.Height - 1;
                    while (v2 >= 0)
                    {
                        // The line is walked from its end, so each pixel's third byte goes to
                        // plane 2, its second byte to plane 1 and its first byte to plane 0.
                        intOut3[k] = (this.lineBuffer[v2--] & 0xff) - Bias;
                        intOut2[k] = (this.lineBuffer[v2--] & 0xff) - Bias;
                        intOut[k] = (this.lineBuffer[v2--] & 0xff) - Bias;
                        k--;
                    }
                }
            }
            catch (IOException ex) { ErrorLogger.chuc(ex); }

            this.buffers[0] = intOut;
            this.buffers[1] = intOut2;
            this.buffers[2] = intOut3;

            region.SetRawData(this.buffers[component]);

            // Set the region offset and scanline stride
            region.Offset = 0;
            // Freshly decoded data starts at index 0, with rows Height values apart.
            region.Padding = region.Height;
        }
        else
        {
            region.SetRawData(this.buffers[component]);
            // Points into the cached block; e.g. cached Width 10, Depth 0, Height 100 and
            // requested Width 12, Depth 5 give (12 - 10) * 100 + 5 - 0 = 205.
            region.Offset = (region.Width - this.bufferedBlock.Width) * this.bufferedBlock.Height + region.Depth - this.bufferedBlock.Depth;
            region.Padding = this.bufferedBlock.Height;
        }

        region.IsPlanar = false;

        return region;
    }

    public override ImageHeaderBase ApplyAdvance(ImageHeaderBase target, int component)
    {
        // A target of another colour type is replaced by a new IntegerMatrix, so callers must use
        // the returned object.
        if (target.GetColorType() != 3)
            target = new IntegerMatrix(target.Depth, target.Width, target.Height, target.Stride);

        int v2;

        // Extract the rectangle in the bounds from the raster
        int[] internalDataOut = (int[])target.GetRawData();
        int integer5 = target.Height;
        int integer6 = target.Stride;

        target.SetRawData(null);
        // Decoding points the target at the shared planes; the copy below gives it its own data,
        // which later requests will not overwrite.
        __n38f5fce3cedd175d357e6118(target, component);
        // A new array of Height * Stride values is used when the target brought none.
        if (internalDataOut == null)
            internalDataOut = new int[integer5 * integer6];

        // Packed data from index 0 needs one bulk copy; otherwise each of the Stride rows is
        // copied from Offset + row * Padding to row * Height.
        if (target.Offset == 0 && target.Padding == integer5)
        {
            Array.Copy((Array)target.GetRawData(), 0, (Array)internalDataOut, 0, integer5 * integer6);
        }
        else
        {
            for (v2 = integer6 - 1; v2 >= 0; v2--)
            {
                Array.Copy((Array)target.GetRawData(), target.Offset + v2 * target.Padding, (Array)internalDataOut, v2 * integer5, integer5);
            }
        }
        // The target now owns packed data, starting at 0 with rows Height apart.
        target.SetRawData(internalDataOut);
        target.Offset = 0;
        target.Padding = target.Height;
        return target;
    }

    private byte ReadNextByte()
    {
        this.position++;
        int value = this.stream.ReadByte();
        // A negative ReadByte result means the stream is exhausted, so header parsing cannot run
        // past the end.
        if (value < 0)
        {
            throw new EndOfStreamException();
        }
        return (byte)value;
    }

    private void ReadMagicNumber()
    {
        byte[] bytes = { 80, 54 };
        for (int i = 0; i < 2; i++)
        {
            byte num = this.ReadNextByte();
            // Any mismatch throws ArgumentException, and a second byte of 51 gets its own message.
            if (num != bytes[i])
            {
                if (i == 1 && num == 51)
                {
                    throw new ArgumentException(ResourceStrings.GetString(-1865207003));
                }
                else
                {
                    throw new ArgumentException(ResourceStrings.GetString(-1865206934));
                }
            }
        }
    }

    private void SkipWhitespaceAndComments()
    {
        bool flag = false;
        while (!flag)
        {
            byte num = this.ReadNextByte();

            // Check for a comment.
            if (num == 35)
            {
                // A comment is skipped up to and including the first byte 10 or 13, and the outer
                // loop then keeps skipping.
                for (; num != 10 && num != 13; num = this.ReadNextByte())
                {
                }
            }
            // Check for a non-whitespace character.
            else
            {
                if (num != 9 && num != 10 && num != 13 && num != 32)
                    flag = true;
            }
        }

        // Next byte is either a comment or a number.
        this.position--;
        // Steps back one byte so the caller reads the token's first byte again, which needs a
        // seekable stream.
        this.stream.Seek(this.position, SeekOrigin.Begin);
    }

    /// <summary>
    /// Extracts an ASCII text decimal number from the input stream.
    /// </summary>
    /// <returns>An integer.</returns>
    private int ReadDecimal()
    {
        int num1 = 0;
        byte num2 = this.ReadNextByte();

        while (!(num2 == 32 || num2 == 10 || num2 == 9 || num2 == 13))
        {
            // Accumulates base-10 digits until a separator byte; e.g. the text 640 builds 6, then
            // 64, then 640.
            num1 = num1 * 10 + (num2 - 48);
            num2 = this.ReadNextByte();
        }
        return num1;
    }

    /// <summary>
    /// Returns false because single componet color can be directly displayed
    /// without need of ColorSpaceGetRGB.
    /// </summary>
    public override bool HasValue(int component)
    {
        if (component < 0 || component > 2)
            throw new ArgumentException();
        return false;
    }

    public override string ToString()
    {
        return ResourceStrings.GetString(-1865206975) + this.primary + ResourceStrings.GetString(-1865225479) + this.secondary + ResourceStrings.GetString(-1865206874) + this.stream;
    }
}
