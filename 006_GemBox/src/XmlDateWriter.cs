/*
 * Writes a date-and-time value as one namespaced XML attribute, either straight to an XmlWriter or
 * appended to an existing element, depending on which constructor was used.
 */
using System.Text;
using System.Xml;

internal sealed class XmlDateWriter : XmlDocumentWriterBase, IWriter<External.Office.Doc.DateAndTime>
{
	XmlElement element;

	public XmlDateWriter(XmlWriter writer) :
		base(writer)
	{
	}

	public XmlDateWriter(XmlElement xmlElement) :
		base(null)
	{
		element = xmlElement;
		document = xmlElement.OwnerDocument;
	}

	/// <summary>
	/// Builds year-month-day T hour:minute from separately formatted parts, then appends a fixed
	/// suffix. Only year, month, day, hour and minute are read from the value.
	/// </summary>
	public void WriteValue(External.Office.Doc.DateAndTime arg)
	{
		var builder = new StringBuilder();
		builder.Append(string.Format(ResourceStrings.GetString(-1865400142), arg.yr));
		builder.Append('-');
		builder.Append(string.Format(ResourceStrings.GetString(-1865400157), arg.mon));
		builder.Append('-');
		builder.Append(string.Format(ResourceStrings.GetString(-1865400157), arg.dom));
		builder.Append('T');
		builder.Append(string.Format(ResourceStrings.GetString(-1865400157), arg.hr));
		builder.Append(':');
		builder.Append(string.Format(ResourceStrings.GetString(-1865400157), arg.mint));
		builder.Append(ResourceStrings.GetString(-1865400170));
		XmlAttribute attr = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865400165), ResourceStrings.GetString(-1865396802));
		attr.Value = builder.ToString();
		// A writer takes priority. With neither a writer nor an element, the attribute is built
		// and then discarded.
		if (writer != null) {
			attr.WriteTo(writer);
			return;
		}
		if (element != null) {
			element.Attributes.Append(attr);
		}
	}
}
