/*
 * Reads the leading fields of an ICC color profile as 21 consecutive big-endian 32-bit words, 84
 * bytes in all, from a byte array. GetColorSpace maps the color-space word to ColorSpaceKind2.
 * Each field's content is fixed only by its position in the read sequence, so the constructor's
 * read order must match the field layout exactly.
 */
using System;
using System.Diagnostics;
using System.IO;

internal readonly struct IccProfileHeader
{
    /// <summary>
    /// Set only by the constructor; in a default instance every field is 0, and GetColorSpace then
    /// gives -1.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint ProfileSize;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint CmmType;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint Version;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint DeviceClass;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint ColorSpace;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint ConnectionSpace;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint CreationYear;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint CreationDayHour;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint CreationMinuteSecond;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint Signature;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint Platform;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint Flags;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint Manufacturer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint Model;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint ProfileFlags;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint DeviceManufacturer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint DeviceModel;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint IlluminantX;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint IlluminantY;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint IlluminantZ;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly uint Creator;

    public IccProfileHeader(byte[] profileArr)
    {
        // A null array makes the MemoryStream constructor throw ArgumentNullException.
        using (MemoryStream memoryStream = new MemoryStream(profileArr))
        {
            // Offset 0; each read advances four bytes, so ColorSpace is bytes 16–19 and Creator is
            // bytes 80–83.
            this.ProfileSize = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            this.CmmType = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            this.Version = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            this.DeviceClass = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            this.ColorSpace = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            this.ConnectionSpace = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            // The three creation words cover bytes 24–35 and are kept as whole 32-bit values, not
            // split into smaller parts.
            this.CreationYear = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            this.CreationDayHour = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            this.CreationMinuteSecond = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            // Bytes 36–39, read like any other word; no value is checked here.
            this.Signature = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            this.Platform = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            this.Flags = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            this.Manufacturer = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            this.Model = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            // Bytes 56–59; DeviceManufacturer and DeviceModel follow at 60–63 and 64–67.
            this.ProfileFlags = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            this.DeviceManufacturer = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            this.DeviceModel = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            // The three illuminant words are bytes 68–79, stored raw with no numeric conversion.
            this.IlluminantX = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            this.IlluminantY = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            this.IlluminantZ = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
            this.Creator = StreamExtensions2.ReadUInt32BigEndian(memoryStream);
        }
    }

    public ColorSpaceKind2 GetColorSpace()
    {
        // Only three signatures are recognized; any other value, including 0, returns the enum
        // value -1.
        switch (this.ColorSpace)
        {
            case 0x47524159U:
                return ColorSpaceKind2.Gray;
            case 0x52474220U:
                return ColorSpaceKind2.Rgb;
            case 0x434D594BU:
                return ColorSpaceKind2.Cmyk;
            default:
                return (ColorSpaceKind2)(-1);
        }
    }
}
