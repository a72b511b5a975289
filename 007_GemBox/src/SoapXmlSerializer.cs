/*
 * Turns an EwsRequest object tree into SOAP XML text. Serialize writes through an XmlTextWriter
 * into a memory stream and decodes the bytes as UTF-8. WriteMessage writes the declaration, the
 * envelope with its namespace attributes, an optional header and the body. Elements are written by
 * kind: complex ones through WriteComplexElement, simple ones by value type, and raw-text ones as
 * unescaped markup, with reflection supplying element attributes and property order.
 */
using System.Xml;
using System.Xml.Schema;

internal sealed partial class SoapXmlSerializer
{
	private readonly XmlWriter m_writer;

	public SoapXmlSerializer(XmlWriter writer)
	{
		this.m_writer = writer;
	}

	public static string Serialize(EwsRequest request)
	{
		var stream = new System.IO.MemoryStream();
		try
		{
			var xmlWriter = new System.Xml.XmlTextWriter(stream, System.Text.Encoding.UTF8);
			try
			{
				var serializer = new SoapXmlSerializer(xmlWriter);
				serializer.WriteMessage(request);
				// Flush pushes the writer's pending output into the stream before its bytes are
				// read; without it the string could be cut short.
				xmlWriter.Flush();
				return System.Text.Encoding.UTF8.GetString(stream.ToArray());
			}
			finally
			{
				xmlWriter.Dispose();
			}
		}
		finally
		{
			stream.Dispose();
		}
	}

	private void WriteMessage(EwsRequest request)
	{
		// True writes standalone="yes" in the declaration.
		this.m_writer.WriteStartDocument(true);
		this.m_writer.WriteStartElement(StringPool.GetString(-1530347338));
		this.m_writer.WriteAttributeString(StringPool.GetString(-1530266381), StringPool.GetString(-1530346636), StringPool.GetString(-1530347326), StringPool.GetString(-1530346610));
		this.m_writer.WriteAttributeString(StringPool.GetString(-1530266381), StringPool.GetString(-1530346562), StringPool.GetString(-1530347326), StringPool.GetString(-1530346575));
		// Each request namespace adds one more attribute to the envelope, after the two fixed
		// ones.
		foreach (System.Collections.Generic.KeyValuePair<string, string> header in request.GetNamespaces())
			this.m_writer.WriteAttributeString(StringPool.GetString(-1530266381), header.Key, StringPool.GetString(-1530347326), header.Value);
		if (request.GetHeader() != null)
			this.WriteHeader(request.GetHeader());
		this.WriteBody(request.GetBody());
		// WriteFullEndElement always writes a separate end tag, never the short empty-element
		// form.
		this.m_writer.WriteFullEndElement();
		this.m_writer.WriteEndDocument();
	}

	private void WriteHeader(GemBox.Soap.SoapHeader header)
	{
		this.WriteComplexElement(header, null, null);
	}

	private void WriteBody(GemBox.Soap.SoapBody body)
	{
		this.WriteComplexElement(body, null, null);
	}

	private static System.Collections.Generic.List<System.Reflection.PropertyInfo> GetComplexElementProperties(GemBox.Soap.ComplexElement element)
	{
		return
			System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(element.GetType().GetProperties(), (System.Reflection.PropertyInfo p) => p.MetadataToken));
	}

	private void WriteRawTextElement(GemBox.Soap.RawTextElement element, string preferredPrefix, string preferredNamespace)
	{
		ObjectArrayFilter attributes = ElementReflection.GetElementAttributes(element);

		// WritePrefixIfNeeded must leave an element open here, because this method only adds
		// content and then closes one.
		this.WritePrefixIfNeeded(attributes, preferredPrefix, preferredNamespace);

		// The value is written raw without escaping, so it must already be well-formed XML
		// content.
		m_writer.WriteRaw(element.Value);
		m_writer.WriteFullEndElement();
	}

	private void WriteElementsByKind(System.Collections.Generic.IEnumerable<GemBox.Soap.Element> elements, string preferredPrefix, string preferredNamespace)
	{
		foreach (GemBox.Soap.Element element in elements)
		{
			// Elements that are neither complex nor simple are passed over with no output.
			if (ElementReflection.IsComplexElementType(element.GetType()))
				this.WriteComplexElement((GemBox.Soap.ComplexElement)element, preferredPrefix, preferredNamespace);
			else if (ElementReflection.IsSimpleElementType(element.GetType()))
				this.WriteSimpleElement(element, preferredPrefix, preferredNamespace);
		}
	}

	private void WriteSimpleElement(GemBox.Soap.Element element, string preferredPrefix, string preferredNamespace)
	{
		ObjectArrayFilter attributes = ElementReflection.GetElementAttributes(element);

		this.WritePrefixIfNeeded(attributes, preferredPrefix, preferredNamespace);

		// Attributes must come right after the start tag and before any content, as XmlWriter
		// requires.
		this.WriteElementAttributes(element);

		// Only these five value types are handled; any other simple element type throws
		// NotImplementedException.
		switch (element)
		{
			case GemBox.Soap.SimpleElement<string> e:
				this.WriteValue(e.Value);
				break;

			case GemBox.Soap.SimpleElement<int> e:
				this.WriteValue(e.Value);
				break;

			case GemBox.Soap.SimpleElement<double> e:
				this.WriteValue(e.Value);
				break;

			case GemBox.Soap.SimpleElement<System.DateTime> e:
				this.WriteValue(e.Value);
				break;

			case GemBox.Soap.SimpleElement<bool> e:
				this.WriteValue(e.Value);
				break;

			default:
				throw new System.NotImplementedException(element.GetType() + StringPool.GetString(-1530347266));
		}

		this.m_writer.WriteFullEndElement();
	}

	private void WriteValue(object value)
	{
		if (value is string stringValue)
		{
			// String values are wrapped in two pooled strings and written raw, with no escaping of
			// the value itself.
			m_writer.WriteRaw(StringPool.GetString(-1530347261) + stringValue + StringPool.GetString(-1530347245));
		}
		else if (value is int intValue)
		{
			m_writer.WriteValue(intValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		else if (value is double doubleValue)
		{
			// The invariant culture fixes the decimal point, so 1234.5 is written as "1234.5" even
			// where the current culture uses a comma.
			m_writer.WriteValue(doubleValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		else if (value is System.DateTime dateTimeValue)
		{
			m_writer.WriteValue(dateTimeValue.ToString(StringPool.GetString(-1530347227), System.Globalization.CultureInfo.InvariantCulture));
		}
		else if (value is bool boolValue)
		{
			m_writer.WriteValue(boolValue ? StringPool.GetString(-1530321272) : StringPool.GetString(-1530321292));
		}
		else
		{
			throw new System.NotImplementedException(value.GetType() + StringPool.GetString(-1530347266));
		}
	}

	private void WriteElementAttributes(GemBox.Soap.Element element)
	{
		foreach (System.Collections.Generic.KeyValuePair<string, string> pair in element.Attributes)
			this.m_writer.WriteAttributeString(pair.Key, pair.Value);
	}
}
