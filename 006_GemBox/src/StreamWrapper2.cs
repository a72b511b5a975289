/*
 * Adapts a ZipArchive to the CachedEntryProvider base, either reading existing entries or writing
 * new ones. In read mode, each archive entry is wrapped as a ZipReadEntry that opens or reads its
 * stored data. In write mode, new items are ZipWriteEntry objects that hand their write callback
 * to a ZipEntryQueue instead of opening a stream. The archive is disposed with the provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

internal sealed class StreamWrapper2 : CachedEntryProvider
{
    readonly ZipArchive archive;
    readonly ZipEntryQueue entryQueue;

    public StreamWrapper2(Stream stream, bool readMode) : base(readMode)
    {
        if (readMode)
        {
            // leaveOpen is true in both modes, so disposing the archive does not close the
            // caller's stream.
            archive = new ZipArchive(stream, ZipArchiveMode.Read, true);
        }
        else
        {
            archive = new ZipArchive(stream, ZipArchiveMode.Create, true);
            // The entry queue exists only in write mode, and write entries depend on it.
            entryQueue = new ZipEntryQueue(archive.Mode);
        }
    }

    protected override IEnumerable<StreamSource> GetSourceItems()
    {
        foreach (var entry in archive.Entries)
            yield return new ZipReadEntry(entry, hww.btjx(entry.FullName));
    }

    internal override StreamSource __ne796e644532b1a58139adea4(string name, string contentType)
    {
        return new ZipWriteEntry(this, name, contentType);
    }

    protected override void ReleaseResources(bool disposing)
    {
        base.ReleaseResources(disposing);
        if (disposing)
        {
            // For an archive in Create mode, disposal is when the ZIP central directory gets
            // written, which is why it follows the base release.
            archive.Dispose();
        }
    }

    sealed class ZipWriteEntry : StreamSource
    {
        readonly StreamWrapper2 owner;

        internal ZipWriteEntry(StreamWrapper2 owner, string name, string contentType) : base(name, contentType)
        {
            this.owner = owner;
        }

        protected override Stream __nbac1a39eac2a977406a27db0()
        {
            // Write entries never hand out a stream, so their data goes only through the callback
            // overload.
            throw new InvalidOperationException(ResourceStrings.GetString(-1865080633));
        }

        protected override void __nbac1a39eac2a977406a27db0(Action<Stream> action)
        {
            var entryName = hww.btjy(GetPrimaryName());
            CompressionLevel? compressionLevel;
            // Exactly one entry name, compared with a resource string, is stored uncompressed. All
            // other names pass a null level to the queue.
            if (entryName == ResourceStrings.GetString(-1864972949))
            {
                compressionLevel = CompressionLevel.NoCompression;
            }
            else
            {
                compressionLevel = null;
            }

            var level = compressionLevel;
            owner.entryQueue.AddEntry(owner.archive, entryName, level, action);
        }
    }

    sealed class ZipReadEntry : StreamSource
    {
        readonly ZipArchiveEntry entry;

        internal ZipReadEntry(ZipArchiveEntry zipEntry, string name) : base(name, string.Empty)
        {
            entry = zipEntry;
        }

        protected override Stream __nbac1a39eac2a977406a27db0()
        {
            // Each call opens a new stream on the entry, and the caller is responsible for
            // disposing it.
            return entry.Open();
        }

        protected override void __nbac1a39eac2a977406a27db0(Action<Stream> action)
        {
            using (var stream = __nbac1a39eac2a977406a27db0())
            {
                action(stream);
            }
        }

        public override byte[] ReadAllBytes()
        {
            // The buffer is sized from the entry's uncompressed Length and filled in full through
            // ReadExactly.
            var buffer = new byte[entry.Length];
            using (var stream = GetStream())
            {
                StreamExtensions5.ReadExactly(stream, buffer, 0, buffer.Length);
                return buffer;
            }
        }
    }
}
