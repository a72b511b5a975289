/*
 * Base class for part writers that produce XML. The sealed Write(Stream) creates an XWriter over
 * the part stream, starts the document as version 1.0 with UTF-8 encoding, and calls the abstract
 * Write(XWriter) that each subclass implements. The writer is disposed when that call returns or
 * throws.
 */
using GemBox.Xml;
using System.Diagnostics;
using System.IO;

namespace GemBox.Packaging
{
    internal abstract class XmlPartWriter : PartWriter
    {
        internal XmlPartWriter(Part part) : base(part)
        {
        }

        protected sealed override void Write(Stream stream)
        {
            using (var writer = XWriter.Create(stream, null))
            {
                writer.WriteStartDocument("1.0", "UTF-8", true);
                this.Write(writer);
            }
        }

        [Conditional("DEBUG")]
        protected static void DebugUnexpectedObject(object unexpectedObject)
        {
        }

        protected abstract void Write(XWriter writer);
    }
}
