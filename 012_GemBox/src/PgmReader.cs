/// <summary>
/// Reads a single-image raster of one byte per sample from a seekable stream. The constructor
/// parses the header in order: two fixed magic bytes, then width, height and a third number that is
/// read and discarded. Whitespace or comment runs separate these, and _position counts the bytes
/// consumed. Transform then seeks straight to each requested row and stores every byte as an int
/// offset by ZeroOffset. Every index argument other than 0 throws ArgumentException.
/// </summary>
internal sealed class PgmReader : BaseRenderer
{
    private System.IO.Stream _inputStream;
    /// <summary>
    /// Count of bytes consumed so far. SkipWhitespace seeks to it with SeekOrigin.Begin, so the
    /// header must start at offset 0 of the stream.
    /// </summary>
    private int _position;
    private int _reserved;
    private byte[] _byteBuffer;
    private IntGrid _singleBuffer;

    public PgmReader(FileHandle path) : this(FileSystemHelper.ResourceLoader.Open(path, StringResources.GetString(1104335855)))
    {
    }

    public PgmReader(string path) : this(FileSystemHelper.ResourceLoader.Open(path, StringResources.GetString(1104335855)))
    {
    }

    public PgmReader(System.IO.Stream imageStream)
    {
        _inputStream = imageStream;

        ReadMagic();
        SkipWhitespace();
        BaseWidth = ReadNumber();
        SkipWhitespace();
        BaseHeight = ReadNumber();
        SkipWhitespace();
        // ReadNumber also consumes the one whitespace byte ending this number, so _position now
        // marks the first raster byte.
        ReadNumber();
        BaseDepth = 1;
        _reserved = 8;
    }

    public static int ZeroOffset = 128;

    /// <summary>
    /// Disposes and drops the stream; Transform and ToString cannot be used after this.
    /// </summary>
    public override void Reset()
    {
        _inputStream.Dispose();
        _inputStream = null;
    }

    public override int ComputeOffset(int imageIndex)
    {
        if (imageIndex != 0)
            throw new System.ArgumentException();

        return _reserved;
    }

    public override int ComputeIndex(int imageIndex)
    {
        if (imageIndex != 0)
            throw new System.ArgumentException();

        return 0;
    }

    /// <summary>
    /// Reads a block whose position and size come from the ImageInfo fields: Height is the first
    /// row, Width the first column, TileSize the row count and Channels the bytes per row. Images
    /// whose data type is not 3 are swapped for one reused IntGrid, so the returned object may
    /// differ from the argument and is overwritten by the next call.
    /// </summary>
    public override ImageInfo Transform(ImageInfo image, int x)
    {
        if (x != 0)
            throw new System.ArgumentException();

        if (image.GetDataType() != 3)
        {
            if (_singleBuffer == null)
                _singleBuffer = new IntGrid(image.Width, image.Height, image.Channels, image.TileSize);
            else
            {
                _singleBuffer.Width = image.Width;
                _singleBuffer.Height = image.Height;
                _singleBuffer.Channels = image.Channels;
                _singleBuffer.TileSize = image.TileSize;
            }

            image = _singleBuffer;
        }

        var _pixels = (int[])image.GetPayload();
        if (_pixels == null || _pixels.Length < image.Channels * image.TileSize)
        {
            _pixels = new int[image.Channels * image.TileSize];
            image.SetPayload(_pixels);
        }

        if (_byteBuffer == null || _byteBuffer.Length < image.Channels)
            _byteBuffer = new byte[image.Channels];

        try
        {
            var _lastRow = image.Height + image.TileSize;

            for (var _currentRow = image.Height; _currentRow < _lastRow; _currentRow++)
            {
                // Row r, column c sits at _position + r * BaseWidth + c; with _position 15,
                // BaseWidth 100, row 2 and column 10, it seeks to 225.
                _inputStream.Seek((long)_position + (long)_currentRow * BaseWidth + image.Width, System.IO.SeekOrigin.Begin);
                _inputStream.Read(_byteBuffer, 0, image.Channels);
                // Writing runs backward from the row's last slot, so payload order matches byte
                // order. With ZeroOffset 128, byte 200 becomes 72 and byte 0 becomes -128.
                var _index = (_currentRow - image.Height) * image.Channels + image.Channels - 1;

                for (var _currentCol = image.Channels - 1; _currentCol >= 0; _currentCol--)
                {
                    _pixels[_index] = (_byteBuffer[_currentCol] & 255) - ZeroOffset;
                    _index--;
                }
            }
        }
        catch (System.IO.IOException ex)
        {
            ExceptionThrower.ReportAndThrow(ex);
        }

        image.IsSigned = false;
        image.Samples = 0;
        image.Offset = image.Channels;

        return image;
    }

    public override ImageInfo TransformInverse(ImageInfo image, int x)
    {
        return Transform(image, x);
    }

    private byte ReadNextByte()
    {
        var _value = _inputStream.ReadByte();
        if (_value < 0)
            throw new System.IO.EndOfStreamException();

        _position += 1;

        return (byte)_value;
    }

    private void ReadMagic()
    {
        var _tab = new byte[] { 80, 53 };
        for (var _magicLetter = 0; _magicLetter < 2; ++_magicLetter)
        {
            var _currentByte = ReadNextByte();

            // Any mismatch throws ArgumentException; a second byte of 50 selects a different
            // message resource.
            if (_currentByte != _tab[_magicLetter])
                throw new System.ArgumentException(StringResources.GetString((_magicLetter == 1 && _currentByte == 50) ? 1104381480 : 1104381853));
        }
    }

    /// <summary>
    /// Skips bytes 9, 10, 13 and 32, and runs that start with byte 35 and end at byte 10 or 13. It
    /// then steps back one byte, so the next read returns the first byte after them.
    /// </summary>
    private void SkipWhitespace()
    {
        var _run = true;

        while (_run)
        {
            var _currentByte = ReadNextByte();

            if (_currentByte == 35)
            {
                while (_currentByte != 10 && _currentByte != 13)
                {
                    _currentByte = ReadNextByte();
                }
            }
            else if (_currentByte != 9 && _currentByte != 10 && _currentByte != 13 && _currentByte != 32)
                _run = false;
        }

        _position -= 1;
        _inputStream.Seek(_position, System.IO.SeekOrigin.Begin);
    }

    /// <summary>
    /// Accumulates bytes 48 to 57 as decimal digits until a whitespace byte, which is consumed. Any
    /// other byte throws ArgumentException, a value past int range throws OverflowException, and
    /// immediate whitespace yields 0. Example: bytes 52, 50, 32 give 42.
    /// </summary>
    private int ReadNumber()
    {
        var _result = 0;
        var _currentByte = (byte)0;

        _currentByte = ReadNextByte();

        while (_currentByte != 32 && _currentByte != 10 && _currentByte != 9 && _currentByte != 13)
        {
            if (_currentByte < 48 || _currentByte > 57)
                throw new System.ArgumentException();

            _result = checked(_result * 10 + (_currentByte - 48));
            _currentByte = ReadNextByte();
        }

        return _result;
    }

    public override bool HasExtraData(int imageIndex)
    {
        if (imageIndex != 0)
            throw new System.ArgumentException();

        return false;
    }

    public override string ToString()
    {
        return StringResources.GetString(1104381876) + BaseWidth.ToString() + StringResources.GetString(1104342040) + BaseHeight.ToString() + StringResources.GetString(1104381865) + _inputStream.ToString();
    }
}
