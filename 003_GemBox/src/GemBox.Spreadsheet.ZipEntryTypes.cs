/*
 * Base for XML package parts. The sealed stream overload opens an XML writer, makes one bvmr call
 * with two labels, passes the writer to the subclass's WriteXml overload, and disposes the writer
 * when that returns.
 */
using System.IO;
using System.Xml;

internal abstract class XmlPackagePart : PartSerializer
{
    protected abstract void WriteXml(ChartWriter writer);

    internal XmlPackagePart(ContentWriter a) : base(a) { }

    protected sealed override void WriteXml(Stream stream)
    {
        using (var xtw = ChartWriter.bvmo(stream, (XmlWriterSettings)null))
        {
            xtw.bvmr(StringTable.GetLabel(-535460841), StringTable.GetLabel(-535811027), true);
            WriteXml(xtw);
        }
    }

    [System.Diagnostics.Conditional("DEBUG")]
    protected static void LogDebug(object dummy) { }
}
