/*
 * Saves a ProjectRootStorage through the CompoundFile it was read from, so streams not rewritten
 * here keep their content. The encoding follows the reader's rule: the dir code page if present,
 * otherwise UTF-8. PROJECT is written as encoded text and PROJECTwm and PROJECTlk as binary
 * records. Inside VBA, the dir stream is compressed, _VBA_PROJECT is replaced by an empty record,
 * and each module stream is written uncompressed under its dir stream name. Each stream is
 * replaced by deleting any entry with that name and adding a new one, and the whole file is then
 * saved to the output stream.
 */
using System.IO;
using System.Text;
using GemBox.IO;
using GemBox.Vba.Records;
using GemBox.Vba.Storages;
using GemBox.Vba.Streams;
using External.CompoundFile;

namespace GemBox.Vba;

internal static class ProjectRootStorageWriter
{
    private static void WriteProject(CompoundFile compoundFile, ProjectRootStorage projectRootStorage, Encoding encoding)
    {
        using StringWriter stringWriter = new StringWriter();
        projectRootStorage.Project.Write(stringWriter);
        // The text is encoded with the project code page, matching how the reader decoded it.
        byte[] bytes = encoding.GetBytes(stringWriter.ToString());
        ReplaceStream(compoundFile.RootStorage, "PROJECT", bytes);
    }

    private static void WriteProjectWm(CompoundFile compoundFile, ProjectRootStorage projectRootStorage, Encoding encoding)
    {
        using MemoryStream memoryStream = new MemoryStream();
        using ExtendedBinaryWriter writer = new ExtendedBinaryWriter(memoryStream, encoding);
        projectRootStorage.ProjectWm.Write(writer);
        ReplaceStream(compoundFile.RootStorage, "PROJECTwm", memoryStream.ToArray());
    }

    private static void WriteProjectLk(CompoundFile compoundFile, ProjectRootStorage projectRootStorage, Encoding encoding)
    {
        // Skipped when the source had no PROJECTlk, so none is created.
        if (projectRootStorage.ProjectLk != null)
        {
            using MemoryStream memoryStream = new MemoryStream();
            using ExtendedBinaryWriter writer = new ExtendedBinaryWriter(memoryStream, encoding);
            projectRootStorage.ProjectLk!.Write(writer);
            ReplaceStream(compoundFile.RootStorage, "PROJECTlk", memoryStream.ToArray());
        }
    }

    private static void WriteVbaStorage(CompoundFile compoundFile, ProjectRootStorage projectRootStorage, Encoding encoding)
    {
        CFStorage storage = compoundFile.RootStorage.GetStorage("VBA");
        ReplaceStream(storage, "dir", projectRootStorage.Vba!.Dir, encoding, compress: true);
        // _VBA_PROJECT is not kept from the source; it is replaced with the result of
        // VbaProjectStream.CreateEmpty.
        ReplaceStream(storage, "_VBA_PROJECT", VbaProjectStream.CreateEmpty(), encoding, compress: false);
        foreach (VbaModuleDataContainer module in projectRootStorage.Vba!.Modules)
        {
            // Module streams were deleted while reading, so this re-creates each one from its
            // parsed ModuleStream.
            ReplaceStream(storage, module.Data!.ModuleRecord.StreamNameRecord.StreamName, module.Data!.ModuleStream, encoding, compress: false);
        }
    }

    private static void ReplaceStream(CFStorage storage, string streamName, BaseVbaObject? record, Encoding encoding, bool compress)
    {
        using MemoryStream stream = new MemoryStream();
        using ExtendedBinaryWriter writer = new ExtendedBinaryWriter(stream, encoding);
        record!.Write(writer);
        // Writing leaves the position at the end; rewinding lets the overload below read every
        // written byte.
        stream.Position = 0L;
        ReplaceStream(storage, streamName, stream, compress);
    }

    private static void ReplaceStream(CFStorage storage, string streamName, Stream stream, bool compress)
    {
        if (compress)
        {
            // Compress returns a new stream that this method owns and disposes in the finally
            // block; an uncompressed stream stays owned by the caller.
            stream = VbaCompression.Compress(stream);
        }
        try
        {
            BinaryReader binaryReader = new BinaryReader(stream);
            // Reads from the current position to the end; the int cast limits the length to
            // int.MaxValue bytes.
            byte[] data = binaryReader.ReadBytes((int)(stream.Length - stream.Position));
            ReplaceStream(storage, streamName, data);
        }
        finally
        {
            if (compress)
            {
                stream.Dispose();
            }
        }
    }

    private static void ReplaceStream(CFStorage storage, string streamName, byte[] data)
    {
        RemoveStream(storage, streamName);
        storage.AddStream(streamName).SetData(data);
    }

    private static void RemoveStream(CFStorage storage, string streamName)
    {
        // A mock entry carrying the stream name serves as the lookup key, so Delete runs only when
        // a child of that name exists, and a name not yet present is just added.
        IDirectoryEntry entry = DirectoryEntry.Mock(streamName, StgType.StgInvalid);
        if (storage.Children.TryLookup(entry, out var _))
        {
            storage.Delete(streamName);
        }
    }

    public static void Write(ProjectRootStorage projectRootStorage, Stream stream)
    {
        CompoundFile compoundFile = projectRootStorage.CompoundFile;
        CodePageRecord? codePageRecord = projectRootStorage?.Vba?.Dir?.InformationRecord?.CodePage;
        Encoding encoding = ((codePageRecord != null) ? Encoding.GetEncoding(codePageRecord!.CodePage) : Encoding.UTF8);
        WriteProject(compoundFile, projectRootStorage, encoding);
        WriteProjectWm(compoundFile, projectRootStorage, encoding);
        WriteProjectLk(compoundFile, projectRootStorage, encoding);
        WriteVbaStorage(compoundFile, projectRootStorage, encoding);
        // The file is saved only after all four writers have updated the compound file.
        compoundFile.Save(stream);
    }
}
