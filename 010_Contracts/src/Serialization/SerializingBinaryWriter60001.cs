/*
 * Writes the 60001 layout: enum items gain a visibility constraint, and files gain has_geometry
 * and has_properties after everything earlier versions write, including the 50001 session.
 */
using Contracts.Data;

using System.IO;
using FileInfo = Contracts.Data.FileInfo;

namespace Contracts.Serialization
{
    [System.Reflection.Obfuscation(Exclude=true)]
    [SerializationVersion(60001)]
    public class SerializingBinaryWriter60001 : SerializingBinaryWriter50001
    {
        public SerializingBinaryWriter60001(Stream s)
                : base(s, 60001)
        { }

        public SerializingBinaryWriter60001(Stream s, int parent)
                : base(s, parent)
        { }

        protected override void Write(AttributeEnumItem i)
        {
			base.Write(i);
			if (i != null)
		        Write(i.visibility_constraint);
        }

        public override void Write(FileInfo obj)
        {
	        base.Write(obj);
	        // The base already wrote the false for a null file.
	        if (obj == null)
		        return;
	        Write(obj.has_geometry);
	        Write(obj.has_properties);
        }
    }
}
