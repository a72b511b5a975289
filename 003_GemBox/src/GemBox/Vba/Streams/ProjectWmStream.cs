/*
 * Reads and writes a stream made of NameMapRecord entries followed by a 2-byte zero terminator.
 * Read keeps parsing entries while more than the final two bytes remain, then checks that those
 * two bytes are zero. Write emits each entry in list order and then the terminator. An empty
 * stream holds only the terminator, which is the case CreateEmpty produces with an empty list.
 */
using GemBox.IO;
using GemBox.Vba.Records;

using System.Collections.Generic;

namespace GemBox.Vba.Streams
{
    internal class ProjectWmStream : BaseVbaObject<ProjectWmStream>
    {
        #region Static Members

        private static readonly Validator<ushort>.Equal terminatorValidator
            = new Validator<ushort>.Equal("Terminator", 0);

        #endregion

        #region Instance Properties

        public List<NameMapRecord> NameMaps { get; set; } = new List<NameMapRecord>();

        #endregion

        #region Static Methods

        public static ProjectWmStream CreateEmpty()
            => new ProjectWmStream()
            {
            };

        #endregion

        #region Instance Methods

        public override void Read(ExtendedBinaryReader reader)
        {

            // Compares absolute positions with the stream length, so the underlying stream must
            // contain only this data. A 2-byte stream yields no entries.
            while (reader.BaseStream.Position < reader.BaseStream.Length - 2)
            {
                NameMaps.Add(NameMapRecord.Create(reader));
            }

            reader.ReadUInt16().Validate(ProjectWmStream.terminatorValidator);
        }

        public override void Write(ExtendedBinaryWriter writer)
        {
            foreach (var nameMap in NameMaps)
            {
                nameMap.Write(writer);
            }

            // The terminator is taken from its validator's expected value, so a written stream
            // reads back cleanly.
            writer.Write(ProjectWmStream.terminatorValidator.Value);
        }

        #endregion
    }
}
