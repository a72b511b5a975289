/*
 * Writes the 40002 layout: a non-null checkout record carries machine_id after the base fields,
 * while a null checkout stays a single false.
 */
using Contracts.Data;

using System.IO;

namespace Contracts.Serialization
{
    [System.Reflection.Obfuscation(Exclude=true)]
    [SerializationVersion(40002)]
    public class SerializingBinaryWriter40002 : SerializingBinaryWriter40001
    {
        public SerializingBinaryWriter40002(Stream s)
                : base(s, 40002)
        { }

        /// <summary>
        /// Reached from derived writers carrying their own version number.
        /// </summary>
        public SerializingBinaryWriter40002(Stream s, int parent)
                : base(s, parent)
        { }

        public override void							Write(CheckOutInfo obj)
        {
            base.Write(obj);
            if (obj != null)
                Write(obj.machine_id);
        }
    }
}
