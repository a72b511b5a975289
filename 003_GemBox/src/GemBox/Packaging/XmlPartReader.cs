/*
 * Base class for part readers that parse their part as XML. The sealed Read(Stream) builds reader
 * settings and passes the stream to XNode.Read, which calls back into the abstract Read(XNode)
 * that each subclass implements. A subclass may override GetNameTable to supply a name table; the
 * default null leaves the settings null.
 */
using GemBox.Xml;
using System.IO;
using System.Xml;
using GemBox.IO;

namespace GemBox.Packaging
{
    internal abstract class XmlPartReader : PartReader
    {
        internal XmlPartReader(Part part) : base(part)
        {
        }

        protected sealed override void Read(Stream stream)
        {
            var nameTable = this.GetNameTable();
            var settings = nameTable == null ? null : new XmlReaderSettings { NameTable = nameTable };
            XNode.Read(stream, this.Read, settings, null);
        }

        protected abstract void Read(XNode root);

        protected virtual XNameTable GetNameTable() => null;
    }
}
