/*
 * Writes one XML document of property values taken from two hxo.hxq sets: the one stored by the
 * constructor and the one passed to WriteDocumentInfo. The root element and four attributes are
 * written first. Each property is then looked up by a numeric key, and an element is written only
 * when a string is non-null or a date has a value. WriteDocumentInfo flushes the writer at the end
 * but does not close it itself.
 */
using System;
using System.IO;
using System.Xml;

internal sealed class DocumentInfoXmlWriter : XmlElementWriter, IWriter<hxo.hxq>
	{
/// <summary>
/// Keys 2, 26, 27, 28 and 29 are read from this set; every other key is read from the method
/// argument.
/// </summary>
hxo.hxq sourceProperties;

	/// <summary>
	/// XmlWriter.Create wraps the stream from stream.cglg() with the given settings. Those
	/// settings, such as CloseOutput, decide what happens to the stream when the writer is
	/// disposed.
	/// </summary>
	public DocumentInfoXmlWriter(XmlWriterSettings settings, hxo.hxq props, FieldNameProvider stream) : base(XmlWriter.Create(stream.cglg(), settings))
		{
		sourceProperties = props;
		}

	public void WriteDocumentInfo(hxo.hxq writerProps)
		{
		// WriteStartDocument must be the writer's first output, so this method can run only once
		// per instance.
		this.writer.WriteStartDocument();
		this.writer.WriteStartElement(ResourceStrings.GetString(-1865215576), ResourceStrings.GetString(-1865215585), ResourceStrings.GetString(-1865215606));
		// These four calls use the (prefix, local name, namespace, value) overload with the same
		// prefix and a null namespace, adding one attribute each to the root. They must come
		// before any child element is written.
		this.writer.WriteAttributeString(ResourceStrings.GetString(-1865215691), ResourceStrings.GetString(-1865215940), null, ResourceStrings.GetString(-1865215965));
		this.writer.WriteAttributeString(ResourceStrings.GetString(-1865215691), ResourceStrings.GetString(-1865215988), null, ResourceStrings.GetString(-1865215874));
		this.writer.WriteAttributeString(ResourceStrings.GetString(-1865215691), ResourceStrings.GetString(-1865215906), null, ResourceStrings.GetString(-1865215921));
		this.writer.WriteAttributeString(ResourceStrings.GetString(-1865215691), ResourceStrings.GetString(-1865215828), null, ResourceStrings.GetString(-1865215854));

		// Write document properties.
		string temp = null;
		temp = GetStringValue(sourceProperties, 2);

		if (temp != null)
			this.writer.WriteElementString(ResourceStrings.GetString(-1865215774), ResourceStrings.GetString(-1865215606), temp);

		temp = GetStringValue(sourceProperties, 27);

		if (temp != null)
			this.writer.WriteElementString(ResourceStrings.GetString(-1865215789), ResourceStrings.GetString(-1865215606), temp);

		temp = GetStringValue(sourceProperties, 26);

		if (temp != null)
			this.writer.WriteElementString(ResourceStrings.GetString(-1865215793), ResourceStrings.GetString(-1865215606), temp);

		// Dates go through WriteDateElement. Its last argument is true for keys 12 and 13 and
		// false for key 11, and key 11 also uses a different element namespace.
		DateTime? temp2 = GetDateValue(writerProps, 12);

		if (temp2.HasValue)
			WriteDateElement(ResourceStrings.GetString(-1865215988), ResourceStrings.GetString(-1865214147), ResourceStrings.GetString(-1865215874), temp2.Value, true);

		// Elements appear in the order of these calls, not in key order, so moving a block changes
		// the output.
		temp = GetStringValue(writerProps, 4);

		if (temp != null)
			this.writer.WriteElementString(ResourceStrings.GetString(-1865215940), ResourceStrings.GetString(-1865214161), ResourceStrings.GetString(-1865215965), temp);

		temp = GetStringValue(writerProps, 6);

		if (temp != null)
			this.writer.WriteElementString(ResourceStrings.GetString(-1865215940), ResourceStrings.GetString(-1865214191), ResourceStrings.GetString(-1865215965), temp);

		temp = GetStringValue(writerProps, 5);

		if (temp != null)
			this.writer.WriteElementString(ResourceStrings.GetString(-1865214193), ResourceStrings.GetString(-1865215606), temp);

		temp = GetStringValue(sourceProperties, 28);

		if (temp != null)
			this.writer.WriteElementString(ResourceStrings.GetString(-1865215940), ResourceStrings.GetString(-1865214096), ResourceStrings.GetString(-1865215965), temp);

		temp = GetStringValue(writerProps, 8);

		if (temp != null)
			this.writer.WriteElementString(ResourceStrings.GetString(-1865214111), ResourceStrings.GetString(-1865215606), temp);

		temp2 = GetDateValue(writerProps, 11);

		if (temp2.HasValue)
			WriteDateElement(ResourceStrings.GetString(-1865215576), ResourceStrings.GetString(-1865214116), ResourceStrings.GetString(-1865215606), temp2.Value, false);

		temp2 = GetDateValue(writerProps, 13);

		if (temp2.HasValue)
			WriteDateElement(ResourceStrings.GetString(-1865215988), ResourceStrings.GetString(-1865214134), ResourceStrings.GetString(-1865215874), temp2.Value, true);

		temp = GetStringValue(writerProps, 9);

		if (temp != null)
			this.writer.WriteElementString(ResourceStrings.GetString(-1865215576), ResourceStrings.GetString(-1865214021), ResourceStrings.GetString(-1865215606), temp);

		temp = GetStringValue(writerProps, 3);

		if (temp != null)
			this.writer.WriteElementString(ResourceStrings.GetString(-1865215940), ResourceStrings.GetString(-1865214036), ResourceStrings.GetString(-1865215965), temp);

		temp = GetStringValue(writerProps, 2);

		if (temp != null)
			this.writer.WriteElementString(ResourceStrings.GetString(-1865215940), ResourceStrings.GetString(-1865214050), ResourceStrings.GetString(-1865215965), temp);

		temp = GetStringValue(sourceProperties, 29);

		if (temp != null)
			this.writer.WriteElementString(ResourceStrings.GetString(-1865264271), ResourceStrings.GetString(-1865215606), temp);

		// WriteEndElement closes the root, WriteEndDocument closes anything still open, and Flush
		// pushes buffered text to the stream.
		this.writer.WriteEndElement();
		this.writer.WriteEndDocument();
		this.writer.Flush();
		}
	}
