/// <summary>
/// Writes document metadata as one XML document. It draws on two property sections: the one stored
/// at construction, and the one passed to Apply as writer. After the root element and four
/// attributes on it, it checks a fixed series of numeric property ids and writes one element for
/// each value that is not null, in code order. Dates go through WriteDateElement and strings
/// through the XmlWriter directly. The document is ended and flushed, but the writer is not closed.
/// </summary>
internal sealed class XmlMetadataWriter : XmlValueWriterBase, IApplier<PropertySetStream.PropertySection>
{
	/// <summary>
	/// The XmlWriter is created over the stream from TextLabels with the given settings and reached
	/// through the base class as benw.
	/// </summary>
	public XmlMetadataWriter(System.Xml.XmlWriterSettings settings, PropertySetStream.PropertySection request, TextLabels stream) : base(System.Xml.XmlWriter.Create(stream.GetStream(), settings))
	{
		this.request = request;
	}

	public void Apply(PropertySetStream.PropertySection writer)
	{
		this.benw.WriteStartDocument();
		this.benw.WriteStartElement(StringTable.bvwc(-1060681505), StringTable.bvwc(-1060681520), StringTable.bvwc(-1060681667));
		// The four attributes share one namespace and must come before any child element, because
		// XmlWriter accepts attributes only before content.
		this.benw.WriteAttributeString(StringTable.bvwc(-1060669574), StringTable.bvwc(-1060681613), null, StringTable.bvwc(-1060681660));
		this.benw.WriteAttributeString(StringTable.bvwc(-1060669574), StringTable.bvwc(-1060681309), null, StringTable.bvwc(-1060681295));
		this.benw.WriteAttributeString(StringTable.bvwc(-1060669574), StringTable.bvwc(-1060681327), null, StringTable.bvwc(-1060681248));
		this.benw.WriteAttributeString(StringTable.bvwc(-1060669574), StringTable.bvwc(-1060681277), null, StringTable.bvwc(-1060681259));

		string value = null;
		// Ids 2, 27, 26, 28 and 29 are read from the stored request and the rest from the section
		// argument, so id 2 here and id 2 later give two different elements.
		value = GetStringValue(this.request, 2);
		// A null value means the property is absent and no element is written, so with no values
		// the output is just the root element and its attributes.
		if (value != null)
		{
			this.benw.WriteElementString(StringTable.bvwc(-1060681467), StringTable.bvwc(-1060681667), value);
		}

		value = GetStringValue(this.request, 27);
		if (value != null)
		{
			this.benw.WriteElementString(StringTable.bvwc(-1060681452), StringTable.bvwc(-1060681667), value);
		}

		value = GetStringValue(this.request, 26);
		if (value != null)
		{
			this.benw.WriteElementString(StringTable.bvwc(-1060681376), StringTable.bvwc(-1060681667), value);
		}

		System.Nullable<System.DateTime> requestTime = GetDateValue(writer, 12);
		if (requestTime != null)
		{
			// The last argument is true for ids 12 and 13 and false for id 11; what it changes is
			// decided inside WriteDateElement.
			this.WriteDateElement(StringTable.bvwc(-1060681309), StringTable.bvwc(-1060681358), StringTable.bvwc(-1060681295), (System.DateTime)requestTime, true);
		}

		value = GetStringValue(writer, 4);
		if (value != null)
		{
			// The four-string overload takes an explicit prefix, unlike the three-string calls,
			// which give only local name and namespace.
			this.benw.WriteElementString(StringTable.bvwc(-1060681613), StringTable.bvwc(-1060681408), StringTable.bvwc(-1060681660), value);
		}

		value = GetStringValue(writer, 6);
		if (value != null)
		{
			this.benw.WriteElementString(StringTable.bvwc(-1060681613), StringTable.bvwc(-1060681386), StringTable.bvwc(-1060681660), value);
		}

		value = GetStringValue(writer, 5);
		if (value != null)
		{
			this.benw.WriteElementString(StringTable.bvwc(-1060681056), StringTable.bvwc(-1060681667), value);
		}

		value = GetStringValue(this.request, 28);
		if (value != null)
		{
			this.benw.WriteElementString(StringTable.bvwc(-1060681613), StringTable.bvwc(-1060681033), StringTable.bvwc(-1060681660), value);
		}

		value = GetStringValue(writer, 8);
		if (value != null)
		{
			this.benw.WriteElementString(StringTable.bvwc(-1060681082), StringTable.bvwc(-1060681667), value);
		}

		requestTime = GetDateValue(writer, 11);
		if (requestTime != null)
		{
			this.WriteDateElement(StringTable.bvwc(-1060681505), StringTable.bvwc(-1060681069), StringTable.bvwc(-1060681667), (System.DateTime)requestTime, false);
		}

		requestTime = GetDateValue(writer, 13);
		if (requestTime != null)
		{
			this.WriteDateElement(StringTable.bvwc(-1060681309), StringTable.bvwc(-1060680963), StringTable.bvwc(-1060681295), (System.DateTime)requestTime, true);
		}

		value = GetStringValue(writer, 9);
		if (value != null)
		{
			this.benw.WriteElementString(StringTable.bvwc(-1060681505), StringTable.bvwc(-1060681012), StringTable.bvwc(-1060681667), value);
		}

		value = GetStringValue(writer, 3);
		if (value != null)
		{
			this.benw.WriteElementString(StringTable.bvwc(-1060681613), StringTable.bvwc(-1060681021), StringTable.bvwc(-1060681660), value);
		}

		value = GetStringValue(writer, 2);
		if (value != null)
		{
			this.benw.WriteElementString(StringTable.bvwc(-1060681613), StringTable.bvwc(-1060681007), StringTable.bvwc(-1060681660), value);
		}

		value = GetStringValue(this.request, 29);
		if (value != null)
		{
			this.benw.WriteElementString(StringTable.bvwc(-1060719448), StringTable.bvwc(-1060681667), value);
		}

		// Closes the root; Flush pushes buffered output to the stream but leaves the stream and
		// the writer open.
		this.benw.WriteEndElement();
		this.benw.WriteEndDocument();
		this.benw.Flush();
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PropertySetStream.PropertySection request;
}
