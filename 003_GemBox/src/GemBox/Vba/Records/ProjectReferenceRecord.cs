/*
 * Reads and writes one project reference: an optional name record, then exactly one of four
 * reference record kinds, chosen by the next record id.
 */
using System;
using System.IO;
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("Name = {NameRecord.Name}, Type = {ReferenceRecord.GetType().Name}")]
    internal class ProjectReferenceRecord : BaseVbaObject<ProjectReferenceRecord>
    {
        public ReferenceNameRecord NameRecord { get; set; }
        public IReferenceRecord ReferenceRecord { get; set; }

        public override void Read(ExtendedBinaryReader reader)
        {
            NameRecord = ReferenceNameRecord.CreateOptional(reader);

            // The id is peeked, not consumed, so the chosen record's Create still reads it. The
            // ids 47, 51, 13 and 14 select the control, original, registered and project kinds,
            // and any other id throws InvalidDataException.
            var peekedId = reader.PeekUInt16();

            ReferenceRecord = peekedId switch
            {
                47 => ReferenceControlRecord.Create(reader),
                51 => ReferenceOriginalRecord.Create(reader),
                13 => ReferenceRegisteredRecord.Create(reader),
                14 => ReferenceProjectRecord.Create(reader),
                _  => throw new InvalidDataException()
            };
        }

        public override void Write(ExtendedBinaryWriter writer)
        {
            // The name is written only when present. ReferenceRecord must be a BaseVbaObject at
            // runtime, since the next line casts it to one for writing.
            NameRecord?.Write(writer);
            ((BaseVbaObject) ReferenceRecord).Write(writer);
        }
    }
}
