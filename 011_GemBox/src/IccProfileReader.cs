/*
 * Parses a byte array as a color profile, with a header at the start and a tag table from byte
 * 128. The public methods reject null input or input shorter than 128 bytes, wrap the bytes in a
 * KeyBlob and pass it to private overloads. Each private reader first seeks to an absolute
 * position, so one reader can handle header and tags in either order. The tag table read skips bad
 * entries rather than throwing.
 */
using System;
using System.Collections.Generic;

internal sealed class IccProfileReader
{
    /// <summary>
    /// Parses profile header with tag entries.
    /// </summary>
    /// <param name="data">Raw data to parse.</param>
    public ProtectedBlob ReadProfile(byte[] data)
    {
        Guard.NotNull(data, StringTable.GetString(-1060721220));
        Guard.IsTrue((data.Length >= 128), StringTable.GetString(-1060721220), StringTable.GetString(-1060754857));

        var binaryReader = new KeyBlob(data);
        // ReadHeader runs first here, but ReadEntryInfos seeks to 128 itself, so swapping the two
        // calls gives the same result.
        return new ProtectedBlob(ReadHeader(binaryReader), ReadTagEntries(binaryReader));
    }

    /// <summary>
    /// Parses profile header.
    /// </summary>
    /// <param name="data">Raw data to parse.</param>
    public HeaderBlock ReadHeader(byte[] data)
    {
        Guard.NotNull(data, StringTable.GetString(-1060721220));
        Guard.IsTrue((data.Length >= 128), StringTable.GetString(-1060721220), StringTable.GetString(-1060754900));

        var binaryReader = new KeyBlob(data);
        return ReadHeader(binaryReader);
    }

    /// <summary>
    /// Parses profile tag entries.
    /// </summary>
    /// <param name="data">Raw data to parse.</param>
    public DataBase[] ReadTagEntries(byte[] data)
    {
        Guard.NotNull(data, StringTable.GetString(-1060721220));
        Guard.IsTrue((data.Length >= 128), StringTable.GetString(-1060721220), StringTable.GetString(-1060754857));

        var binaryReader = new KeyBlob(data);
        return ReadTagEntries(binaryReader);
    }
    private HeaderBlock ReadHeader(KeyBlob binaryReader)
    {
        binaryReader.Seek(0);

        var header = new HeaderBlock();
        // Each read moves the reader forward, so these calls must stay in the profile's field
        // order. Moving one would shift every later field.
        header.SetSize(binaryReader.ReadUInt32());
        header.SetPreferredCmm(binaryReader.ReadTag(4));
        header.SetVersion(binaryReader.ReadVersion());
        header.SetDeviceClass((DeviceClass)binaryReader.ReadUInt32());
        header.SetDataColorSpace((ProtectionLevel)binaryReader.ReadUInt32());
        header.SetConnectionSpace((ProtectionLevel)binaryReader.ReadUInt32());
        header.SetCreated(binaryReader.ReadDateTime());
        header.SetSignature(binaryReader.ReadTag(4));
        header.SetPlatform((Platform)binaryReader.ReadUInt32());
        header.SetFlags((ProfileFlags)binaryReader.ReadInt32());
        header.SetManufacturer(binaryReader.ReadUInt32());
        header.SetModel(binaryReader.ReadUInt32());
        header.SetAttributes((DeviceAttributes)binaryReader.ReadUInt64());
        header.SetRenderingIntent((ProtectionFlags)binaryReader.ReadUInt32());
        header.SetIlluminant(binaryReader.ReadXyz());
        header.SetCreator(binaryReader.ReadTag(4));
        header.SetProfileId(binaryReader.ReadProfileId());

        return header;
    }

    private DataBase[] ReadTagEntries(KeyBlob binaryReader)
    {
        var packageInfos = ReadEntryInfos(binaryReader);

        var packages = new List<DataBase>(packageInfos.Length);
        // Keyed by data offset. When two table entries point at the same offset, the data is
        // parsed once and the same object is added twice, carrying the signature set last.
        var processedPackageOffsets = new Dictionary<uint, DataBase>();
        foreach (var packageInfo in packageInfos)
        {
            DataBase package;
            if (processedPackageOffsets.ContainsKey(packageInfo.GetOffset()))
            {
                package = processedPackageOffsets[packageInfo.GetOffset()];
            }
            else
            {
                try
                {
                    package = binaryReader.ReadEntry(packageInfo);
                }
                catch
                {
                    // A failed read drops only this entry. Its offset is not cached, so a later
                    // entry at the same offset is read again.
                    continue;
                }
                processedPackageOffsets.Add(packageInfo.GetOffset(), package);
            }

            package.SetSignature(packageInfo.GetSignature());
            packages.Add(package);
        }
        return packages.ToArray();
    }

    private EntryInfo[] ReadEntryInfos(KeyBlob binaryReader)
    {
        binaryReader.Seek(128);

        var packageCount = binaryReader.ReadUInt32();

        // A count above 100 yields no entries at all rather than an error.
        if (packageCount > 100)
            return Array.Empty<EntryInfo>();

        var packages = new List<EntryInfo>((int)packageCount);
        for (var i = 0; i < packageCount; i++)
        {
            var field = binaryReader.ReadUInt32();
            var offset = binaryReader.ReadUInt32();
            var size = binaryReader.ReadUInt32();

            // Out-of-range entries are skipped. With 1000 bytes of data, an offset of 1000 or a
            // size of 872 drops the entry, while a size of 871 is kept.
            if (offset >= binaryReader.GetLength() || size >= binaryReader.GetLength() - 128)
                continue;

            packages.Add(new EntryInfo((ColorSpaceKind2)field, offset, size));
        }

        return packages.ToArray();
    }
}
