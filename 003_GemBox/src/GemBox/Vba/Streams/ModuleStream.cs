/*
 * Reads and writes one VBA module stream: a performance cache followed by VBA-compressed module
 * text. On read, the remaining bytes of the base stream are decompressed and decoded as one
 * string. SourceCode.Create splits that string into leading "Attribute" lines and the code body.
 * On write, SourceCode.ToString rebuilds the text, which is encoded, compressed and appended after
 * the cache. Create skips the trailing empty line that ToString produces, so a parse followed by a
 * write keeps the code body unchanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

using GemBox.IO;
using GemBox.Vba.Records;

namespace GemBox.Vba.Streams
{
    #region ProjectModuleStream

    [DebuggerDisplay("{" + nameof(CompressedSourceCode) + "}")]
    internal class ModuleStream : BaseVbaObject<ModuleStream>
    {
        #region Constructors

        public ModuleStream() : this(0) { }

        /// <summary>
        /// Only the cache gets the offset here; SourceCodeExtracted stays null until Read or the
        /// CompressedSourceCode setter assigns it.
        /// </summary>
        public ModuleStream(uint moduleOffset)
        {
            this.PerformanceCache = new PerformanceCache(moduleOffset);
        }

        #region Create

        /// <summary>
        /// Replaces the cache built by the constructor and supplies default attributes with a null
        /// Code, so ToString writes only the attribute lines.
        /// </summary>
        public static ModuleStream CreateEmpty()
            => new(0)
            {
                PerformanceCache = PerformanceCache.CreateEmpty(),
                SourceCodeExtracted = SourceCode.CreateEmpty()
            };

        #endregion

        #endregion

        #region Properties

        public PerformanceCache PerformanceCache { get; set; }

        /// <summary>
        /// Despite its name this is the uncompressed module text: the getter renders attributes
        /// plus code, and the setter parses text back into SourceCodeExtracted.
        /// </summary>
        public string CompressedSourceCode
        {
            get => SourceCodeExtracted.ToString();
            set => SourceCodeExtracted = SourceCode.Create(value);
        }

        public SourceCode SourceCodeExtracted { get; set; }

        #endregion

        #region Methods

        #region Read / Write

        public override void Read(ExtendedBinaryReader reader)
        {
            // The cache must be consumed first so that the base stream is positioned at the start
            // of the compressed data.
            PerformanceCache.Read(reader);
            using MemoryStream decompressedStream = VbaCompression.Decompress(reader.BaseStream);
            var reader2 = new ExtendedBinaryReader(decompressedStream, reader.Encoding);

            // The whole decompressed buffer is decoded with the reader's encoding, so the string
            // length equals the decompressed byte count.
            CompressedSourceCode = reader2.ReadString((uint)decompressedStream.Length);
        }

        public override void Write(ExtendedBinaryWriter writer)
        {
            PerformanceCache.Write(writer);
            // Text is encoded with the writer's encoding, mirroring the encoding Read used to
            // decode it.
            using var stream = new MemoryStream(writer.Encoding.GetBytes(CompressedSourceCode));
            using MemoryStream compressedStream = VbaCompression.Compress(stream);
            // Writes from the compressed stream's current Position to its Length straight out of
            // the underlying buffer, so only that range is emitted, not any unused capacity.
            writer.Write(compressedStream.GetBuffer(), (int)compressedStream.Position,
                (int)(compressedStream.Length - compressedStream.Position));
        }

        #endregion

        #endregion

        #region SourceCode

        /// <summary>
        /// Holds the parsed form of a module's text: known VB_ attributes as typed properties,
        /// unknown attributes in Reserved, and the remaining lines as Code.
        /// </summary>
        public class SourceCode
        {
            #region Constructors

            /// <exception cref="InvalidDataException"/>.
            public static SourceCode Create(string sourceCode)
            {
                var result = new SourceCode();

                // Lines are split on Environment.NewLine, the same separator ToString's AppendLine
                // produces.
                var lines = sourceCode.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                int i;
                // Attribute parsing stops at the first line not starting with "Attribute"; every
                // later line belongs to Code, even ones that start with that word.
                for (i = 0; i < lines.Length && lines[i].StartsWith("Attribute"); i++)
                {
                    // " = " is listed ahead of "=" so the spaces around the equals sign are not
                    // kept; the count of 2 keeps any further "=" inside the value.
                    var values = lines[i].Substring("Attribute ".Length).Split(new[] { " = ", "=" }, 2, StringSplitOptions.None);

                    // Drops the first and last character, the quotes ToString writes around string
                    // values; for "\"Module1\"" this yields Module1.
                    string GetString() => values[1][1..^1];
                    // bool.Parse accepts the "True" and "False" text that ToString writes for
                    // booleans.
                    bool GetBool() => bool.Parse(values[1]);

                    // An attribute line with no equals sign yields one part and is rejected before
                    // either local function reads values[1].
                    if (values.Length != 2)
                        throw new InvalidDataException();
                    
                    switch (values[0])
                    {
                        case "VB_Name":
                            result.Name = GetString();
                            break;
                        case "VB_Base":
                            result.Base = GetString();
                            break;
                        case "VB_GlobalNameSpace":
                            result.GlobalNameSpace = GetBool();
                            break;
                        case "VB_Creatable":
                            result.Creatable = GetBool();
                            break;
                        case "VB_PredeclaredId":
                            result.PredeclaredId = GetBool();
                            break;
                        case "VB_Exposed":
                            result.Exposed = GetBool();
                            break;
                        case "VB_TemplateDerived":
                            result.TemplateDerived = GetBool();
                            break;
                        case "VB_Customizable":
                            result.Customizable = GetBool();
                            break;
                        default:
                            // Unknown attributes keep their raw value, quotes included, so
                            // ToString can write them back unchanged.
                            result.Reserved.Add(new(values[0], values[1]));
                            break;
                    }
                }

                // The last split element is dropped because ToString ends Code with a newline,
                // leaving an empty final element. For "Attribute VB_Name = \"M\"" + NewLine + "Sub
                // A" + NewLine, lines are the attribute, "Sub A" and "", i is 1, and Code becomes
                // "Sub A". With only attribute lines, Code stays null.
                if (i < lines.Length - 1)
                {
                    result.Code = string.Join(
                        Environment.NewLine, lines, i, lines.Length - i - 1);
                }

                return result;
            }

            public static SourceCode CreateEmpty()
                => new()
                {
                    Name = string.Empty,
                    Base = "0{00020820-0000-0000-C000-000000000046}",
                    GlobalNameSpace = false,
                    Creatable = false,
                    PredeclaredId = true,
                    Exposed = true,
                    TemplateDerived = false,
                    Customizable = true,
                    Code = null
                };

            private SourceCode() { }

            #endregion

            #region Properties

            public IList<KeyValuePair<string, string>> Reserved { get; set; }
                = new List<KeyValuePair<string, string>>();

            public string Name { get; set; }

            public string Base { get; set; }

            public bool GlobalNameSpace { get; set; }

            public bool Creatable { get; set; }

            public bool PredeclaredId { get; set; }

            public bool Exposed { get; set; }

            public bool TemplateDerived { get; set; }

            public bool Customizable { get; set; }

            public string Code { get; set; }

            #endregion

            #region Methods

            /// <summary>
            /// Known attributes are always written first in a fixed order, then Reserved entries in
            /// list order, then Code if present, with every line ended by Environment.NewLine.
            /// </summary>
            public override string ToString()
            {
                var result = new StringBuilder();

                result.Append("Attribute VB_Name = \"").Append(Name).Append('"').AppendLine();
                result.Append("Attribute VB_Base = \"").Append(Base).Append('"').AppendLine();
                result.Append("Attribute VB_GlobalNameSpace = ").Append(GlobalNameSpace).AppendLine();
                result.Append("Attribute VB_Creatable = ").Append(Creatable).AppendLine();
                result.Append("Attribute VB_PredeclaredId = ").Append(PredeclaredId).AppendLine();
                result.Append("Attribute VB_Exposed = ").Append(Exposed).AppendLine();
                result.Append("Attribute VB_TemplateDerived = ").Append(TemplateDerived).AppendLine();
                result.Append("Attribute VB_Customizable = ").Append(Customizable).AppendLine();
                foreach (var item in Reserved)
                    result.Append("Attribute ").Append(item.Key).Append(" = ").Append(item.Value).AppendLine();

                if (Code != null)
                    result.AppendLine(Code);

                return result.ToString();
            }

            #endregion
        }

        #endregion
    }

    #endregion
}
