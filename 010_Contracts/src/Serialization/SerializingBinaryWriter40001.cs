/*
 * Writes the 40001 layout: each non-null Address gains geocoded latitude and longitude, each as a
 * has-value flag followed by the number only when present.
 */
using Contracts.Data;

using System.IO;

namespace Contracts.Serialization
{
    [System.Reflection.Obfuscation(Exclude=true)]
    [SerializationVersion(40001)]
    public class SerializingBinaryWriter40001 : SerializingBinaryWriter
    {
        public SerializingBinaryWriter40001(Stream s)
                : base(s, 40001)
        { }

        /// <summary>
        /// Lets a derived writer pass its own number through, so the stream header names the most
        /// derived version.
        /// </summary>
        public SerializingBinaryWriter40001(Stream s, int parent)
                : base(s, parent)
        { }

        public override void							Write(Address a)
        {
            base.Write(a);
            // A null address already got its single false from the base, so nothing is added.
            if (a == null)
                return;
            Write(a.geocoded_latitude.HasValue);
            if (a.geocoded_latitude.HasValue)
                Write(a.geocoded_latitude.Value);
            Write(a.geocoded_longitude.HasValue);
            if (a.geocoded_longitude.HasValue)
                Write(a.geocoded_longitude.Value);
        }
    }
}
