/*
 * Parses and writes the text form of a project description: lines of key=value pairs, followed by
 * optional [Host Extender Info] and [Workspace] sections. Read splits the text into lines and
 * walks them with one shared index, which ReadProjectProperties, ReadHostExtenders and
 * ReadProjectWorkspace each advance past their own block, skipping blank lines between blocks.
 * Write emits the same order, with module lines right after ID and each section only when its list
 * has entries. The nested types each hold one parsed line and read or write themselves through the
 * shared hex and GUID helpers.
 */
using GemBox.IO;
using GemBox.Vba.Storages;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GemBox.Vba.Streams
{
    internal class ProjectStream
    {
        #region Static Members

        /// <summary>
        /// These are separator arrays for Split. The nested Write methods also write the first
        /// element of each back out as a single character.
        /// </summary>
        private static readonly char[] equalChar = { '=' };
        private static readonly char[] slashChar = { '/' };
        private static readonly char[] semicolonChar = { ';' };
        private static readonly char[] commaChar = { ',' };

        #endregion

        #region Instance Properties

        public Guid Id { get; set; }

        public IList<ProjectModule> Modules { get; set; } = new List<ProjectModule>();

        public Guid? Package { get; set; }

        public string? HelpFile { get; set; }

        public string? ExeName32 { get; set; }

        public string? ProjectName { get; set; }

        public int ProjectHelpId { get; set; }

        public string? ProjectDescription { get; set; }

        /// <summary>
        /// This default is kept when the text has no VersionCompatible32 line, and CreateEmpty sets
        /// the same number.
        /// </summary>
        public int ProjectVersionCompat32 { get; set; } = 393222000;

        public string? ProjectProtectionState { get; set; }

        public string? ProjectPassword { get; set; }

        public string? ProjectVisibilityState { get; set; }

        public IList<HostExtender> HostExtenders { get; set; } = new List<HostExtender>();

        public IList<ProjectWindowRecord> ProjectWorkspace { get; set; } = new List<ProjectWindowRecord>();

        #endregion

        #region Static Methods

        /// <summary>
        /// Splits at the first '=' only, so values may themselves contain '='. A line without '=',
        /// including a blank line, yields its whole text as the key and a null value. A value that
        /// starts with a quote has its first and last characters dropped: Name="Proj1" gives key
        /// Name and value Proj1, while Module=Module1 keeps Module1.
        /// </summary>
        private static void GetString(string input, out string key, out string? value)
        {
            var parts = input.Split(ProjectStream.equalChar, 2);
            key = parts[0];
            if (parts.Length != 2)
            {
                value = null;
                return;
            }

            value = parts[1].StartsWith("\"")
                ? parts[1].Substring(1, parts[1].Length - 2)
                : parts[1];
        }

        /// <summary>
        /// Skips the two-character &amp;H prefix and parses the rest as hexadecimal, so
        /// &amp;H0000000A gives 10. Non-hex digits make int.Parse throw a FormatException.
        /// </summary>
        private static int ParseHex(string text)
        {

            var value = int.Parse(
                text.Substring(2),
                NumberStyles.HexNumber
                );

            return value;
        }

        /// <summary>
        /// Consumes lines until one yields an empty key, which is what a blank line produces. That
        /// ending line is consumed too, because index is incremented before the check. Keys that
        /// match no case are skipped, and each module key adds one module in file order, so
        /// duplicates are kept.
        /// </summary>
        private static void ReadProjectProperties(
            ProjectStream project,
            string[] lines,
            ref int index)
        {

            while (true)
            {
                ProjectStream.GetString(lines[index++], out var key, out var value);
                if (string.IsNullOrEmpty(key))
                {
                    break;
                }

                switch (key)
                {

                    case "ID":
                        // The null-forgiving value! assumes the line contained '='. new Guid
                        // throws when the value is not in a GUID format.
                        project.Id = new Guid(value!);
                        break;

                    case "Document":

                        // Splits at the first '/', so Sheet1/&H00000000 gives identifier Sheet1
                        // and DocTlibVer 0.
                        string[] docDetails = value!.Split(ProjectStream.slashChar, 2);
                        project.Modules.Add(new ProjectDocModule(
                            identifier: docDetails[0],
                            docTlibVer: ParseHex(docDetails[1])
                            ));
                        break;

                    case "Module":
                        project.Modules.Add(new ProjectStdModule(value!));
                        break;

                    case "Class":
                        project.Modules.Add(new ProjectClassModule(value!));
                        break;

                    case "BaseClass":
                        project.Modules.Add(new ProjectDesignerModule(value!));
                        break;

                    case "Package":

                        project.Package = new Guid(value!);
                        break;

                    case "HelpFile":

                        project.HelpFile = value;
                        break;

                    case "Name":

                        project.ProjectName = value;
                        break;

                    case "HelpContextID":

                        // int.Parse throws on a non-numeric value, so one malformed line stops the
                        // whole read.
                        project.ProjectHelpId = int.Parse(value!);
                        break;

                    case "Description":

                        project.ProjectDescription = value;
                        break;

                    case "VersionCompatible32":

                        project.ProjectVersionCompat32 = int.Parse(value!);
                        break;

                    case "CMG":

                        project.ProjectProtectionState = value;
                        break;

                    case "DPB":

                        project.ProjectPassword = value;
                        break;

                    case "GC":

                        project.ProjectVisibilityState = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Runs until HostExtender.Read returns null, which happens for an empty key or a key whose
        /// hex index does not parse. That ending line is consumed as well. Each accepted line adds
        /// one extender in file order.
        /// </summary>
        private static void ReadHostExtenders(
            ProjectStream project,
            string[] lines,
            ref int index)
        {

            while (true)
            {
                ProjectStream.GetString(lines[index++], out var key, out var value);

                var hostExtender = HostExtender.Read(key, value);
                if (hostExtender == null)
                {
                    break;
                }

                project.HostExtenders.Add(hostExtender);
            }
        }

        /// <summary>
        /// Unlike the other block readers, this loop also stops at the end of the lines. That lets
        /// the workspace block end on the last line with no blank line after it. A blank line also
        /// ends it, as in the other blocks.
        /// </summary>
        private static void ReadProjectWorkspace(
            ProjectStream project,
            string[] lines,
            ref int index)
        {

            while (index < lines.Length)
            {
                ProjectStream.GetString(lines[index++], out var key, out var value);
                if (string.IsNullOrEmpty(key))
                {
                    break;
                }

                var window = ProjectWindowRecord.Read(key, value);
                project.ProjectWorkspace.Add(window);
            }
        }

        /// <summary>
        /// A null input gives null. Otherwise format B wraps the hyphenated hex digits in braces,
        /// and the result is upper-cased.
        /// </summary>
        private static string? ToGuidText(Guid? guid)
        {
            if (guid == null)
            {
                return null;
            }

            return guid.Value.ToString("B").ToUpperInvariant();
        }

        /// <summary>
        /// X10 pads the hexadecimal form to ten digits. An int never needs more than eight, so the
        /// two dropped characters are always padding zeros: 10 becomes 000000000A, then 0000000A,
        /// then &amp;H0000000A. A negative number yields its eight-digit two's-complement form.
        /// </summary>
        private static string ToHex(int number)
        {

            return "&H" + number
                .ToString("X10")
                .Substring(2);
        }

        /// <summary>
        /// Uses the same prefix handling as ParseHex but parses with the invariant culture. It
        /// returns false instead of throwing when the remaining digits do not parse.
        /// </summary>
        private static bool TryParseHex(string text, out int value)
        {

            return int.TryParse(
                text.Substring(2),
                NumberStyles.HexNumber,
                CultureInfo.InvariantCulture,
                out value
                );
        }

        /// <summary>
        /// Builds a project with no modules, an empty name, one host extender and an empty
        /// workspace, giving every list a fresh instance. The ID and the CMG, DPB and GC strings
        /// are fixed values that are written out unchanged.
        /// </summary>
        public static ProjectStream CreateEmpty()
            => new ProjectStream()
            {

                Id = new Guid("{917DED54-440B-4FD1-A5C1-74ACF261E600}"),
                Modules = new List<ProjectModule>(),
                Package = null,
                HelpFile = null,
                ExeName32 = null,
                ProjectName = String.Empty,
                ProjectHelpId = default,
                ProjectDescription = null,
                ProjectVersionCompat32 = 393222000,
                ProjectProtectionState = "0705D8E3D8EDDBF1DBF1DBF1DBF1",
                ProjectPassword = "0E6629AB3A390DBC13346D",
                ProjectVisibilityState = "1517CAF1D6F9D7F9D706",

                HostExtenders = new List<HostExtender>()
                {
                    new HostExtender()
                    {
                        CreationFlags = 0,
                        ExtenderGuid = new Guid("{3832D640-CF90-11CF-8E43-00A0C911005A}"),
                        ExtenderIndex = 1,
                        LibName = "VBE" 
                    }
                },
                ProjectWorkspace = new List<ProjectWindowRecord>()
            };

        /// <summary>
        /// Blocks must come in this order: properties, host extenders, workspace. A section header
        /// found out of that order, or any text after the workspace block, is ignored.
        /// </summary>
        public static ProjectStream Read(string data)
        {

            var project = new ProjectStream();
            // StringSplitOptions.None keeps empty entries because blank lines mark the end of each
            // block. The CRLF separator is listed first so a Windows line ending is removed whole
            // instead of leaving a trailing carriage return.
            var lines = data.Split(
                new string[] { "\r\n", "\n" },
                StringSplitOptions.None
                );

            int index = 0;
            // Advances the shared index past the blank lines between blocks without running beyond
            // the last line.
            void SkipEmptyLines()
            {
                while (index < lines.Length &&
                    string.IsNullOrEmpty(lines[index]))
                {
                    index++;
                }
            }

            // Read the project properties.
            ReadProjectProperties(project, lines, ref index);
            SkipEmptyLines();

            // Read the host exterders.
            if (index < lines.Length &&
                lines[index] == "[Host Extender Info]")
            {
                index++;
                ProjectStream.ReadHostExtenders(project, lines, ref index);
                SkipEmptyLines();
            }

            // Read the workspace.
            if (index < lines.Length &&
                lines[index] == "[Workspace]")
            {
                index++;
                ProjectStream.ReadProjectWorkspace(project, lines, ref index);
                SkipEmptyLines();
            }

            return project;
        }

        public void Write(StringWriter writer)
        {
            // Lines come out in a fixed order: ID, one line per module, the remaining properties,
            // then the optional sections. Read accepts the properties in any order, so this order
            // matters only to the output.
            writer.WriteKeyValue("ID", ToGuidText(Id), quote: true);

            foreach (var module in Modules)
            {
                module.Write(writer);
            }

            writer.WriteKeyValue("Package", ToGuidText(Package), quote: false);
            writer.WriteKeyValue("HelpFile", HelpFile, quote: false);
            writer.WriteKeyValue("ExeName32", ExeName32, quote: false);
            writer.WriteKeyValue("Name", ProjectName, quote: true);
            writer.WriteKeyValue("HelpContextID", ProjectHelpId, quote: true);
            writer.WriteKeyValue("Description", ProjectDescription, quote: true);
            writer.WriteKeyValue("VersionCompatible32", ProjectVersionCompat32, quote: true);
            writer.WriteKeyValue("CMG", ProjectProtectionState, quote: true);
            writer.WriteKeyValue("DPB", ProjectPassword, quote: true);
            writer.WriteKeyValue("GC", ProjectVisibilityState, quote: true);

            // A section is written, preceded by a blank line and its header, only when it has
            // entries. That blank line is also what ends the property block when the text is read
            // back.
            if (HostExtenders.Any())
            {
                writer.WriteLine();
                writer.WriteLine("[Host Extender Info]");

                foreach (var hostExtender in HostExtenders)
                {
                    hostExtender.Write(writer);
                }
            }

            if (ProjectWorkspace.Any())
            {
                writer.WriteLine();
                writer.WriteLine("[Workspace]");

                foreach (var window in ProjectWorkspace)
                {
                    window.Write(writer);
                }
            }

            writer.Flush();
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Base of the four module kinds listed in the project text. Each subclass reports its
        /// module type and writes its own key followed by the identifier.
        /// </summary>
        [DebuggerDisplay("Identifier = {Identifier}, Type = {this.GetType().Name}")]
        internal abstract class ProjectModule
        {
            #region Instance Methods

            public abstract VbaModuleType VbaModuleType { get; }

            public abstract void Write(StringWriter writer);

            #endregion

            #region Instance Properties

            public string Identifier { get; set; }

            #endregion

            #region Constructors

            public ProjectModule(string identifier)
            {
                this.Identifier = identifier;
            }

            #endregion

            #region Static Methods

            /// <summary>
            /// Maps a module type to the matching line kind. A document module starts with
            /// DocTlibVer 0, and any other enum value throws NotImplementedException.
            /// </summary>
            public static ProjectModule Create(VbaModuleType moduleType, string identifier)
            {
                switch (moduleType)
                {
                    case VbaModuleType.Procedural:
                        return new ProjectStdModule(identifier);

                    case VbaModuleType.Document:
                        return new ProjectDocModule(identifier, 0);

                    case VbaModuleType.Class:
                        return new ProjectClassModule(identifier);

                    case VbaModuleType.Designer:
                        return new ProjectDesignerModule(identifier);

                    default:
                        throw new NotImplementedException();
                }
            }

            #endregion
        }

        internal sealed class ProjectDocModule : ProjectModule
        {
            #region Instance Properties

            public override VbaModuleType VbaModuleType => VbaModuleType.Document;

            public int DocTlibVer { get; set; }

            #endregion

            #region Constructors

            public ProjectDocModule(string identifier, int docTlibVer) : base(identifier)
            {
                this.DocTlibVer = docTlibVer;
            }

            #endregion

            #region Instance Methods

            /// <summary>
            /// Writes Document=identifier/&amp;Hhex, for example Sheet1/&amp;H00000000 for
            /// DocTlibVer 0. The Document case of ReadProjectProperties splits this back into its
            /// two parts.
            /// </summary>
            public override void Write(StringWriter writer)
            {
                writer.WriteKeyValue("Document", this.Identifier + "/" + ToHex(this.DocTlibVer), quote: false);
            }

            #endregion
        }

        internal sealed class ProjectStdModule : ProjectModule
        {
            #region Instance Properties

            public override VbaModuleType VbaModuleType => VbaModuleType.Procedural;

            #endregion

            #region Constructors

            public ProjectStdModule(string identifier) : base(identifier)
            {
            }

            #endregion

            #region Instance Methods

            public override void Write(StringWriter writer)
            {
                // The Module key is read back as a ProjectStdModule.
                writer.WriteKeyValue("Module", this.Identifier, quote: false);
            }

            #endregion
        }

        internal sealed class ProjectClassModule : ProjectModule
        {
            #region Instance Properties

            public override VbaModuleType VbaModuleType => VbaModuleType.Class;

            #endregion

            #region Constructors

            public ProjectClassModule(string identifier) : base(identifier)
            {
            }

            #endregion

            #region Instance Methods

            public override void Write(StringWriter writer)
            {
                // The Class key is read back as a ProjectClassModule.
                writer.WriteKeyValue("Class", this.Identifier, quote: false);
            }

            #endregion
        }

        internal sealed class ProjectDesignerModule : ProjectModule
        {
            #region Instance Properties

            public override VbaModuleType VbaModuleType => VbaModuleType.Designer;

            #endregion

            #region Constructors

            public ProjectDesignerModule(string identifier) : base(identifier)
            {
            }

            #endregion

            #region Instance Methods

            public override void Write(StringWriter writer)
            {
                // Designer modules use the BaseClass key, which is the case that reads them back.
                writer.WriteKeyValue("BaseClass", this.Identifier, quote: false);
            }

            #endregion
        }

        [DebuggerDisplay("ExtenderIndex = {ExtenderIndex}, ExtenderGuid = {ExtenderGuid}, LibName = {LibName}, CreationFlags = {CreationFlags}")]
        internal sealed class HostExtender
        {
            #region Instance Properties

            public int ExtenderIndex { get; set; }

            public Guid ExtenderGuid { get; set; }

            public string LibName { get; set; }

            public int CreationFlags { get; set; }

            #endregion

            #region Instance Methods

            /// <summary>
            /// Parses one extender line such as &amp;H00000001={guid};VBE;&amp;H00000000. The key
            /// gives the index, and the value is split at ';' into at most three parts: GUID,
            /// library name and creation flags. A null result tells ReadHostExtenders that the
            /// section has ended.
            /// </summary>
            public static HostExtender? Read(string key, string value)
            {

                if (string.IsNullOrEmpty(key) ||
                    !TryParseHex(key.Substring(2), out var index))
                {
                    return null;
                }

                var valueParts = value.Split(
                    semicolonChar,
                    3
                    );

                return new HostExtender()
                {
                    ExtenderIndex = index,
                    ExtenderGuid = new Guid(valueParts[0]),
                    LibName = valueParts[1],
                    CreationFlags = ParseHex(valueParts[2])
                };
            }

            /// <summary>
            /// Writes the same shape that Read expects: the index and flags as &amp;H with eight
            /// hex digits, and the GUID upper-cased in braces.
            /// </summary>
            public void Write(StringWriter writer)
            {
                writer.Write(ToHex(this.ExtenderIndex));

                writer.Write(ProjectStream.equalChar[0]);
                writer.Write(ToGuidText(this.ExtenderGuid));

                writer.Write(ProjectStream.semicolonChar[0]);
                writer.Write(this.LibName);

                writer.Write(ProjectStream.semicolonChar[0]);
                writer.Write(ToHex(this.CreationFlags));

                writer.WriteLine();
            }

            #endregion
        }

        [DebuggerDisplay("{Identifier}={Left}, {Top}, {Right}, {Bottom}, {State}")]
        internal sealed class ProjectWindowRecord
        {
            #region Instance Properties

            /// <summary>
            /// Defaults to 'C' both for new records and when a read line leaves the fifth field
            /// blank.
            /// </summary>
            public char State { get; set; } = 'C';

            public string Identifier { get; set; }

            public int Left { get; set; }

            public int Top { get; set; }

            public int Right { get; set; }

            public int Bottom { get; set; }

            #endregion

            #region Static Methods

            /// <summary>
            /// Creates a window entry with all coordinates at zero and the default state.
            /// </summary>
            public static ProjectWindowRecord Create(string name)
            {
                return new ProjectWindowRecord()
                {
                    Identifier = name
                };
            }

            /// <summary>
            /// Splits a value such as 0, 0, 0, 0, C at ',' into at most five parts. int.Parse
            /// accepts the leading spaces, and the state is the first character of the trimmed
            /// fifth part. A value with fewer than five parts makes the indexing throw.
            /// </summary>
            public static ProjectWindowRecord Read(string key, string value)
            {

                var valueParts = value.Split(
                    commaChar,
                    5
                    );

                var state = valueParts[4].Trim();
                return new ProjectWindowRecord()
                {
                    Identifier = key,
                    Left = int.Parse(valueParts[0]),
                    Top = int.Parse(valueParts[1]),
                    Right = int.Parse(valueParts[2]),
                    Bottom = int.Parse(valueParts[3]),
                    State = string.IsNullOrEmpty(state) ? 'C' : state[0]
                };
            }

            #endregion

            #region Instance Methods

            /// <summary>
            /// Writes the same comma-and-space layout that Read parses, for example Module1=0, 0,
            /// 0, 0, C.
            /// </summary>
            public void Write(StringWriter writer)
            {

                writer.Write(this.Identifier);

                writer.Write(ProjectStream.equalChar[0]);
                writer.Write(this.Left);

                writer.Write(ProjectStream.commaChar[0]);
                writer.Write(' ');
                writer.Write(this.Top);

                writer.Write(ProjectStream.commaChar[0]);
                writer.Write(' ');
                writer.Write(this.Right);

                writer.Write(ProjectStream.commaChar[0]);
                writer.Write(' ');
                writer.Write(this.Bottom);

                writer.Write(ProjectStream.commaChar[0]);
                writer.Write(' ');
                writer.Write(this.State);

                writer.WriteLine();
            }

            #endregion
        }

        #endregion
    }
}
