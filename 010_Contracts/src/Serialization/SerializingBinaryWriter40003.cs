/*
 * Writes the 40003 layout: each non-null attribute record gets its order value after the base
 * payload, which also carries order inside the header on first sight.
 */
using Contracts.Data;

using System.IO;

namespace Contracts.Serialization
{
    [System.Reflection.Obfuscation(Exclude=true)]
    [SerializationVersion(40003)]
    public class SerializingBinaryWriter40003 : SerializingBinaryWriter40002
    {
        public SerializingBinaryWriter40003(Stream s)
                : base(s, 40003)
        { }

        public SerializingBinaryWriter40003(Stream s, int parent)
                : base(s, parent)
        { }

        public override void							Write(AttributeInfo obj)
        {
            base.Write(obj);
            // Appended after the value block, so it is the last field of the record.
            if (obj != null)
                Write(obj.order);
        }
    }
}
