/*
 * Reads and writes a pair of names with no id or size header. The first is a zero-terminated
 * string in the reader's encoding, and the second is a UTF-16 string ended by a two-byte zero.
 * Read collects the bytes in a pooled buffer of at least 4096 bytes.
 */
using System.Buffers;
using System.Text;
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("ModuleName = {ModuleName}, ModuleNameUnicode = {ModuleNameUnicode}")]
    internal class NameMapRecord : BaseVbaObject<NameMapRecord>
    {
        public string ModuleName { get; set; }
        public string ModuleNameUnicode { get; set; }

        public NameMapRecord() { }

        public NameMapRecord(string moduleName, string moduleNameUnicode)
        {
            ModuleName = moduleName;
            ModuleNameUnicode = moduleNameUnicode;
        }

        public override void Read(ExtendedBinaryReader reader)
        {
            const int Limit = 4 * 1024;

            var buffer = ArrayPool<byte>.Shared.Rent(Limit); // Note: this needs to be returned to pool.

            try
            {
                var index = 0;

                byte ReadToBuffer() => buffer[index++] = reader.ReadByte();

                while (ReadToBuffer() != 0x00) ;
                // The index has moved past the terminating zero, so index - 1 bytes are decoded.
                // For "AB\0" the index ends at 3 and two bytes are used.
                ModuleName = reader.Encoding.GetString(buffer, 0, index - 1);

                index = 0;
                while ((ReadToBuffer() | ReadToBuffer()) != 0x00) ;
                ModuleNameUnicode = Encoding.Unicode.GetString(buffer, 0, index - 2);
            }
            finally
            {
                ArrayPool<byte>.Shared.Return(buffer);
            }
        }

        public override void Write(ExtendedBinaryWriter writer)
        {
            // Neither name has a length; each ends with its own terminator, as Read expects.
            writer.WriteString(ModuleName);
            writer.Write((byte)0x00);

            writer.WriteString(ModuleNameUnicode, Encoding.Unicode);
            writer.Write((ushort)0x00);
        }
    }
}
