/*
 * Groups every structure that describes one VBA module: its module stream, its module record in
 * the dir stream, and its name map, module entry and window record in the project stream. The
 * Name, Code and Type setters fan one value out to each structure that stores a copy, keeping them
 * consistent. The ProjectModule setter also keeps the module type id in ModuleRecord in step with
 * the module's type.
 */
using System;

using GemBox.Vba.Records;
using GemBox.Vba.Streams;
using GemBox.Vba.Streams.ProjectStream;

namespace GemBox.Vba
{
    #region VbaModuleData

    internal sealed class VbaModuleData
    {
        #region Constructors

        internal VbaModuleData(
            ModuleStream moduleStream,
            ModuleRecord moduleRecord,
            NameMapRecord nameMap,
            ProjectModule projectModule,
            ProjectWindowRecord projectWindowRecord)
        {
            // ModuleRecord must be assigned before ProjectModule, because the ProjectModule setter
            // writes into ModuleRecord.TypeRecord.
            this.ModuleStream = moduleStream;
            this.ModuleRecord = moduleRecord;

            this.NameMap = nameMap;
            this.ProjectModule = projectModule;
            // A missing window record is created from the module name held in the module record.
            this.ProjectWindowRecord = projectWindowRecord
                ?? ProjectWindowRecord.Create(moduleRecord.NameRecord.ModuleName);
        }

        /// <summary>
        /// Builds every part from empty defaults, then sets Name and Code through their setters so
        /// each stored name copy and the code agree.
        /// </summary>
        internal VbaModuleData(string name, string code, VbaModuleType vbaModuleType)
            : this(ModuleStream.CreateEmpty(), ModuleRecord.CreateEmpty(), new NameMapRecord(name, name),
                ProjectModule.Create(vbaModuleType, name), ProjectWindowRecord.Create(name))
        {
            this.Name = name;
            this.Code = code;
        }

        #endregion

        #region Properties

        #region Project

        public ModuleStream ModuleStream { get; }

        public ModuleRecord ModuleRecord { get; }

        #endregion

        #region ProjectStream

        public NameMapRecord NameMap { get; }

        public ProjectModule ProjectModule
        {
            get => projectModule;
            // Assigning a module also sets the type id: Procedural maps to the procedural id, and
            // every other type maps to the document-or-class id.
            set
            {
                projectModule = value;
                ModuleRecord.TypeRecord.Id = (value.VbaModuleType == VbaModuleType.Procedural ?
                    ModuleTypeRecord.ProceduralModuleType :
                    ModuleTypeRecord.DocumentOrClassModuleType);
            }
        }
        private ProjectModule projectModule;

        public ProjectWindowRecord ProjectWindowRecord { get; }

        #endregion

        #region Helpers

        public string Name
        {
            get => ModuleRecord.NameRecord.ModuleName;
            set
            {
                // Project
                ModuleRecord.NameRecord.ModuleName =
                ModuleRecord.NameUnicodeRecord.ModuleNameUnicode =
                ModuleRecord.StreamNameRecord.StreamName =
                ModuleRecord.StreamNameRecord.StreamNameUnicode =
                ModuleStream.SourceCodeExtracted.Name =
                // ProjectStream
                NameMap.ModuleName =
                NameMap.ModuleNameUnicode =
                ProjectModule.Identifier =
                ProjectWindowRecord.Identifier = value;
            }
        }

        public string Code
        {
            get => ModuleStream.SourceCodeExtracted.Code;
            set
            {
                // Zeroes the text offset and module offset and empties the performance cache
                // before storing the new source.
                ModuleRecord.OffsetRecord.TextOffset = 0;
                ModuleStream.PerformanceCache.Cache = Empty<byte>.Array;
                ModuleStream.PerformanceCache.ModuleOffset = 0;

                ModuleStream.SourceCodeExtracted.Code = value;
            }
        }

        public VbaModuleType Type
        {
            get => ProjectModule.VbaModuleType;
            // Replaces the module entry with a new one that keeps the current Name; the
            // ProjectModule setter then updates the type id in ModuleRecord.
            set => ProjectModule = ProjectModule.Create(value, Name);
        }

        #endregion

        #endregion
    }

    #endregion
}
