/*
 * Loads a VBA project from an OLE compound file into a ProjectRootStorage that keeps the opened
 * CompoundFile for saving later. The input is copied to memory and opened in update mode, and
 * entries whose names begin with "__SRP_" are removed from the VBA storage. The compressed dir
 * stream is parsed first, because its code page sets the encoding for every later stream. PROJECT,
 * PROJECTwm and the optional PROJECTlk are parsed next. Each module listed in PROJECT is then
 * matched by name to its dir record, name map and window record, read, and removed from the
 * storage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GemBox.IO;
using GemBox.Vba.Records;
using GemBox.Vba.Storages;
using GemBox.Vba.Streams;
using External.CompoundFile;
using External.RedBlackTree;

namespace GemBox.Vba;

internal static class ProjectRootStorageReader
{
    /// <summary>
    /// Called once per module, in PROJECT order, to supply a container; the reader fills its Data
    /// and adds it to the VBA storage's module collection.
    /// </summary>
    public delegate VbaModuleDataContainer GetVbaModuleDataContainerDeleagete(ProjectStream.ProjectModule projectModule);

    /// <summary>
    /// Removes children of the VBA storage whose names begin with "__SRP_", so they are not carried
    /// into the file saved later from this compound file.
    /// </summary>
    private static void PurgePerformanceCache(CFStorage vba)
    {
        foreach (IRBNode child in vba.Children)
        {
            if (child is DirectoryEntry directoryEntry && directoryEntry.Name.StartsWith("__SRP_"))
            {
                vba.Children.Delete(child, out var _);
            }
        }
    }

    /// <summary>
    /// Parses the stream's raw, uncompressed bytes into an existing instance.
    /// </summary>
    private static void Read<T>(CFStream ole2Stream, T instance, Encoding encoding) where T : BaseVbaObject
    {
        using MemoryStream input = new MemoryStream(ole2Stream.GetData());
        ExtendedBinaryReader reader = new ExtendedBinaryReader(input, encoding);
        instance.Read(reader);
    }

    private static T ReadCompressed<T>(CFStream ole2Stream, Encoding encoding) where T : BaseVbaObject, new()
    {
        T instance = new T();
        ReadCompressed(ole2Stream, instance, encoding);
        return instance;
    }

    /// <summary>
    /// Like Read, but the bytes first pass through VbaCompression.Decompress; used here for the dir
    /// stream.
    /// </summary>
    private static void ReadCompressed<T>(CFStream ole2Stream, T instance, Encoding encoding) where T : BaseVbaObject
    {
        using MemoryStream input = VbaCompression.Decompress(new ArraySegment<byte>(ole2Stream.GetData()));
        ExtendedBinaryReader reader = new ExtendedBinaryReader(input, encoding);
        instance.Read(reader);
    }

    private static ProjectStream ReadProject(CompoundFile compoundFile, Encoding encoding)
    {
        // PROJECT is a text stream, so its whole content is decoded to a string with the project
        // encoding before it is parsed.
        return ProjectStream.Read(encoding.GetString(compoundFile.RootStorage.GetStream("PROJECT").GetData()));
    }

    private static ProjectLkStream? ReadProjectLk(CompoundFile compoundFile, Encoding encoding)
    {
        // PROJECTlk is optional: when it is absent the project gets a null ProjectLk, and the
        // writer then skips it.
        if (!compoundFile.RootStorage.TryGetStream("PROJECTlk", out CFStream stream))
        {
            return null;
        }
        using MemoryStream input = new MemoryStream(stream.GetData());
        using ExtendedBinaryReader reader = new ExtendedBinaryReader(input, encoding);
        return BaseVbaObject<ProjectLkStream>.Create(reader);
    }

    private static ProjectWmStream ReadProjectWm(CompoundFile compoundFile, Encoding encoding)
    {
        using MemoryStream input = new MemoryStream(compoundFile.RootStorage.GetStream("PROJECTwm").GetData());
        using ExtendedBinaryReader reader = new ExtendedBinaryReader(input, encoding);
        return BaseVbaObject<ProjectWmStream>.Create(reader);
    }

    private static VbaModuleData ReadVbaModule(CFStorage vba, VbaStorage vbaStorage, ProjectStream.ProjectModule projectModule, Encoding encoding)
    {
        string name = projectModule.Identifier;
        // Matching uses the module identifier from PROJECT and ignores case. First throws if dir
        // or PROJECTwm has no entry for the module, while a missing window record just leaves
        // null.
        ModuleRecord moduleRecord = vbaStorage.Dir.ModulesRecord.Modules.First((ModuleRecord x) => x.NameRecord.ModuleName.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        NameMapRecord nameMapRecord = vbaStorage.Parent!.ProjectWm.NameMaps.First((NameMapRecord x) => x.ModuleName.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        ProjectStream.ProjectWindowRecord projectWindowRecord = vbaStorage.Parent!.Project.ProjectWorkspace.FirstOrDefault((ProjectStream.ProjectWindowRecord x) => x.Identifier.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        // The module stream is built with the text offset from its dir record before its bytes are
        // read into it.
        ModuleStream moduleStream = new ModuleStream(moduleRecord.OffsetRecord.TextOffset);
        Read(vba.GetStream(moduleRecord.StreamNameRecord.StreamName), moduleStream, encoding);
        // The stream is removed once parsed; the writer adds it again from ModuleStream under the
        // same name.
        vba.Delete(moduleRecord.StreamNameRecord.StreamName);
        return new VbaModuleData(moduleStream, moduleRecord, nameMapRecord, projectModule, projectWindowRecord);
    }

    public static ProjectRootStorage Read(GetVbaModuleDataContainerDeleagete getVbaModuleDataContainer, Stream stream)
    {
        // The caller's stream is copied and rewound, so the compound file can be edited in update
        // mode and saved elsewhere without touching the original stream.
        MemoryStream input = new MemoryStream();
        stream.CopyTo(input);
        input.Position = 0L;
        CompoundFile compoundFile = new CompoundFile(input, CFSUpdateMode.Update, CFSConfiguration.SectorRecycle | CFSConfiguration.EraseFreeSectors | CFSConfiguration.NoValidationException);
        CFStorage storage = compoundFile.RootStorage.GetStorage("VBA");
        PurgePerformanceCache(storage);
        // dir is read as UTF-8 because the project's code page is only known after it has been
        // parsed.
        DirStream? dirRecord = ReadCompressed<DirStream>(storage.GetStream("dir"), Encoding.UTF8);
        // Falls back to UTF-8 when dir carries no code page record.
        Encoding encoding = ((dirRecord?.InformationRecord?.CodePage != null) ? Encoding.GetEncoding(dirRecord!.InformationRecord!.CodePage!.CodePage) : Encoding.UTF8);
        // Project and ProjectWm must be set here, before any module is read, because ReadVbaModule
        // reaches them through vbaStorage.Parent.
        ProjectRootStorage projectRootStorage = new ProjectRootStorage(compoundFile)
        {
            Project = ReadProject(compoundFile, encoding),
            ProjectWm = ReadProjectWm(compoundFile, encoding),
            ProjectLk = ReadProjectLk(compoundFile, encoding)
        };
        VbaStorage vbaStorage = new VbaStorage(projectRootStorage, dirRecord);
        foreach (ProjectStream.ProjectModule item in projectRootStorage.Project.Modules)
        {
            VbaModuleDataContainer vbaModuleDataContainer = getVbaModuleDataContainer(item);
            vbaModuleDataContainer.Data = ReadVbaModule(storage, vbaStorage, item, encoding);
            vbaStorage.Modules.Collection.Add(vbaModuleDataContainer);
        }
        // Vba is assigned only after every module listed in PROJECT has been read and added.
        projectRootStorage.Vba = vbaStorage;
        return projectRootStorage;
    }
}
