/// <summary>
/// Serializes the six counters of a DocumentProperties object as XML, one child element per counter
/// inside a single namespaced root element, through the XmlWriter kept by XmlDocumentWriterBase.
/// </summary>
internal sealed class DocumentPropertiesWriter : XmlDocumentWriterBase, IWriter<External.Office.Doc.DocumentProperties>
{
	/// <summary>
	/// The XmlWriter is created over target.cglg() with the caller's settings and handed to the
	/// base class; every write below goes through base.writer.
	/// </summary>
	public DocumentPropertiesWriter(OutputTarget target, System.Xml.XmlWriterSettings settings)
		: base(System.Xml.XmlWriter.Create(target.cglg(), settings))
	{
	}

	public void WriteProperties(External.Office.Doc.DocumentProperties properties) {
		// Uses the prefix, local-name, namespace overload; the last WriteEndElement closes this
		// root after its children, which are written in the fixed order cChWS, cCh, cLines, cPg,
		// cParas, cWords.
		base.writer.WriteStartElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865215338), ResourceStrings.GetString(-1865396802));
		base.writer.WriteStartElement(ResourceStrings.GetString(-1865396741));
		base.writer.WriteString(properties.cChWS.ToString());
		base.writer.WriteEndElement();
		base.writer.WriteStartElement(ResourceStrings.GetString(-1865396784));
		base.writer.WriteString(properties.cCh.ToString());
		base.writer.WriteEndElement();
		base.writer.WriteStartElement(ResourceStrings.GetString(-1865396785));
		base.writer.WriteString(properties.cLines.ToString());
		base.writer.WriteEndElement();
		base.writer.WriteStartElement(ResourceStrings.GetString(-1865397197));
		base.writer.WriteString(properties.cPg.ToString());
		base.writer.WriteEndElement();
		base.writer.WriteStartElement(ResourceStrings.GetString(-1865397209));
		base.writer.WriteString(properties.cParas.ToString());
		base.writer.WriteEndElement();
		base.writer.WriteStartElement(ResourceStrings.GetString(-1865397226));
		base.writer.WriteString(properties.cWords.ToString());
		base.writer.WriteEndElement();
		base.writer.WriteEndElement();
	}
}
