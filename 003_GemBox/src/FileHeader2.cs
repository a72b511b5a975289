/*
 * Holds a file header that starts either as raw bytes or as a FilePass plus an array of bound
 * sheets. GetProperties and GetSheets parse _bytes through StreamBuffer on first use and cache the
 * result. A header built without bytes falls back to an empty FilePass and no sheets. ToBytes
 * returns a copy of the raw bytes when they exist and otherwise serializes through WorkbookStream,
 * and Clone relies on it for an independent copy.
 */
using System;
using System.Security.Cryptography;

internal sealed class FileHeader2 : XmlPayloadBase<FileHeader2>
{
    private readonly byte[] _bytes;
    private ColorSpaceBase[] _boundSheets;
    private FilePass _filePass;

    public FileHeader2()
        : this((byte[])null)
    {
    }

    public FileHeader2(byte[] bytes)
    {
        _bytes = bytes;
    }

    internal FileHeader2(FilePass filePass, ColorSpaceBase[] boundSheets)
    {
        _filePass = filePass ?? throw new ArgumentNullException(nameof(filePass));
        _boundSheets = boundSheets ?? throw new ArgumentNullException(nameof(boundSheets));
    }

    /// <summary>
    /// The clone takes its bytes from other.ToBytes(), so it never shares an array with the source,
    /// and it re-parses them lazily on first use.
    /// </summary>
    private FileHeader2(FileHeader2 other)
    {
        Guard.ArgNotNull(other, nameof(other));

        _bytes = other.ToBytes();
    }

    public FilePass GetProperties()
    {
        EnsureFilePass();
        return _filePass;
    }

    /// <summary>
    /// There is no null check: setting null makes the next GetProperties rebuild the value from
    /// _bytes, or create an empty FilePass.
    /// </summary>
    public void SetProperties(FilePass filePass)
    {
        _filePass = filePass;
    }

    public ColorSpaceBase[] GetSheets()
    {
        EnsureBoundSheets();
        return _boundSheets;
    }

    public FileHeader2 Clone()
    {
        return new FileHeader2(this);
    }

    /// <summary>
    /// Computes the MD5 hash of the workbook stream with its checksum fields cleared.
    /// </summary>
    public static ReadStream ComputeChecksum(byte[] workbookStream)
    {
        Guard.ArgNotNull(workbookStream, nameof(workbookStream));
        // Requiring at least 128 bytes keeps the cleared ranges, which end at offset 99, inside
        // the array.
        Guard.Arg(((workbookStream.Length >= 128)), nameof(workbookStream), StringTable.GetLabel(-535575743));

        // Keeps the 24 bytes about to be cleared: 4 from offset 44, 4 from offset 64 and 16 from
        // offset 84.
        var hmac = new byte[24];

        Buffer.BlockCopy(workbookStream, 44, hmac, 0, 4);
        Buffer.BlockCopy(workbookStream, 64, hmac, 4, 4);
        Buffer.BlockCopy(workbookStream, 84, hmac, 8, 16);

        using (var md5 = MD5.Create())
        {
            try
            {
                Array.Clear(workbookStream, 44, 4);
                Array.Clear(workbookStream, 64, 4);
                Array.Clear(workbookStream, 84, 16);

                var hash = new RecordingStream(md5.ComputeHash(workbookStream));

                return hash.ToReadStream();
            }
            finally
            {
                // Restores the saved bytes whether hashing succeeds or throws, so the caller's
                // array comes back unchanged.
                Buffer.BlockCopy(hmac, 0, workbookStream, 44, 4);
                Buffer.BlockCopy(hmac, 4, workbookStream, 64, 4);
                Buffer.BlockCopy(hmac, 8, workbookStream, 84, 16);
            }
        }
    }

    public bool IsValid()
    {
        var hasValidValues = true;

        // When raw bytes are present, the array must also hold the whole workbook stream length
        // declared in its own FilePass.
        if (_bytes != null)
            hasValidValues = _bytes.Length >= 128 && _bytes.Length >= GetProperties().GetWorkbookStreamLength();

        // Every check calls GetProperties again, but that parses only once; the declared stream
        // length must lie from 128 to 49,999,999.
        return hasValidValues &&
            Enum.IsDefined(typeof(HorizontalDirection), GetProperties().GetReferenceMode()) &&
            Enum.IsDefined(typeof(HorizontalDirection), GetProperties().GetSheetLayoutOrientation()) &&
               Enum.IsDefined(typeof(SheetType), GetProperties().GetSheetType()) &&
               GetProperties().GetWorkbookStreamLength() >= 128 && GetProperties().GetWorkbookStreamLength() < 50000000;
    }

    public byte[] ToBytes()
    {
        if (_bytes != null)
        {
            var bytes = new byte[_bytes.Length];
            Buffer.BlockCopy(_bytes, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        var stream = new WorkbookStream();
        return stream.GetBytes(this);
    }

    private void EnsureFilePass()
    {
        if (_filePass != null)
            return;

        if (_bytes == null)
        {
            _filePass = new FilePass();
            return;
        }

        var buffer = new StreamBuffer();
        _filePass = buffer.ReadFilePass(_bytes);
    }

    private void EnsureBoundSheets()
    {
        if (_boundSheets != null)
            return;

        if (_bytes == null)
        {
            _boundSheets = Array.Empty<ColorSpaceBase>();
            return;
        }

        var buffer = new StreamBuffer();
        _boundSheets = buffer.ReadBoundSheets(_bytes);
    }
}
