/*
 * Writes a list of custom properties as XML: one outer element with one child per entry. Each
 * child carries the entry's owner, index and text as attributes, plus one typed value element.
 * WriteValue chooses that element from the value's kind, first through IContentProvider and
 * otherwise through its TypeCode. It writes nothing for kinds it does not handle.
 */
using System;
using System.Globalization;

internal abstract class PropertySetWriter : GeometryContext
{
	protected abstract CustomPropertyList GetEntries();

	internal PropertySetWriter(NodeItem node)
		: base(node)
	{
	}

	protected override void WriteContent(XmlWriter2 writer)
	{
		// A null list from GetEntries produces an empty outer element instead of an exception.
		CustomPropertyList entries = GetEntries() ?? new CustomPropertyList();
		using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.GetString(-1060669479), StringTable.GetString(-1060681179)))
		{
			// Declared inside the outer scope before any property, using the same namespace string
			// that every value element below uses.
			writer.DeclareNamespace(StringTable.GetString(-1060669618), StringTable.GetString(-1060669625));
			foreach (TokenInfo entry in entries)
			{
				WriteProperty(writer, entry);
			}
		}
	}

	private static void WriteProperty(XmlWriter2 writer, TokenInfo property)
	{
		using XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.GetString(-1060680772), StringTable.GetString(-1060681179));
		// The owner is placed between two fixed string-table pieces to form the attribute value.
		writer.WriteAttribute<string>(StringTable.GetString(-1060680781), StringTable.GetString(-1060878737) + property.GetOwner() + StringTable.GetString(-1060649552));
		writer.WriteAttribute<int>(StringTable.GetString(-1060680716), property.GetIndex());
		writer.WriteAttribute<string>(StringTable.GetString(-1060723753), property.GetText());
		WriteValue(writer, property.GetValue());
	}

	public static void WriteValue(XmlWriter2 writer, object value)
	{
		// A null value still produces an element, opened and closed at once so it has no content.
		if (value == null)
		{
			writer.BeginElement(StringTable.GetString(-1060889662), StringTable.GetString(-1060669625)).Dispose();
			return;
		}
		// Providers are handled by their own content kind and never reach the TypeCode switch;
		// ClassID, LPSTR and any kind not listed produce no element.
		if (value is IContentProvider provider)
		{
			switch (provider.GetContent())
			{
			case ContentStream.Empty:
				writer.BeginElement(StringTable.GetString(-1060885866), StringTable.GetString(-1060669625));
				break;
			case ContentStream.Integer:
				writer.WriteElement(StringTable.GetString(-1060918689), StringTable.GetString(-1060669625), provider.ToString());
				break;
			case ContentStream.ClassID:
			case ContentStream.LPSTR:
				return;
			case ContentStream.UnsignedInteger:
				writer.WriteElement(StringTable.GetString(-1060924092), StringTable.GetString(-1060669625), provider.ToString());
				break;
			case ContentStream.LPWSTR:
				// LPWSTR shares its element name with the plain strings written at the end of the
				// method.
				writer.WriteElement(StringTable.GetString(-1060681093), StringTable.GetString(-1060669625), provider.ToString());
				break;
			case ContentStream.BasicString:
				writer.WriteElement(StringTable.GetString(-1060924065), StringTable.GetString(-1060669625), provider.ToString());
				break;
			case ContentStream.FileTime:
				// Uses the same element name as DateTime values below, but writes the provider's
				// own text instead of a formatted UTC date.
				writer.WriteElement(StringTable.GetString(-1060680787), StringTable.GetString(-1060669625), provider.ToString());
				break;
			case ContentStream.Currency:
				writer.WriteElement(StringTable.GetString(-1060858745), StringTable.GetString(-1060669625), provider.ToString());
				break;
			}
			return;
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
		default:
			return;
		case TypeCode.Boolean:
			// bool.ToString gives True or False, which are lowercased here to true or false.
			writer.WriteElement(StringTable.GetString(-1060681126), StringTable.GetString(-1060669625), value.ToString().ToLowerInvariant());
			return;
		case TypeCode.SByte:
			// Numbers use the invariant culture, so 1.5 is written as 1.5 even where the current
			// culture uses a decimal comma.
			writer.WriteElement(StringTable.GetString(-1060923739), StringTable.GetString(-1060669625), ((sbyte)value).ToString(CultureInfo.InvariantCulture));
			return;
		case TypeCode.Byte:
			writer.WriteElement(StringTable.GetString(-1060923768), StringTable.GetString(-1060669625), ((byte)value).ToString(CultureInfo.InvariantCulture));
			return;
		case TypeCode.Int16:
			writer.WriteElement(StringTable.GetString(-1060738224), StringTable.GetString(-1060669625), ((short)value).ToString(CultureInfo.InvariantCulture));
			return;
		case TypeCode.UInt16:
			writer.WriteElement(StringTable.GetString(-1060923774), StringTable.GetString(-1060669625), ((ushort)value).ToString(CultureInfo.InvariantCulture));
			return;
		case TypeCode.Int32:
			writer.WriteElement(StringTable.GetString(-1060681144), StringTable.GetString(-1060669625), ((int)value).ToString(CultureInfo.InvariantCulture));
			return;
		case TypeCode.UInt32:
			writer.WriteElement(StringTable.GetString(-1060923756), StringTable.GetString(-1060669625), ((uint)value).ToString(CultureInfo.InvariantCulture));
			return;
		case TypeCode.Int64:
			writer.WriteElement(StringTable.GetString(-1060923721), StringTable.GetString(-1060669625), ((long)value).ToString(CultureInfo.InvariantCulture));
			return;
		case TypeCode.UInt64:
			writer.WriteElement(StringTable.GetString(-1060923666), StringTable.GetString(-1060669625), ((ulong)value).ToString(CultureInfo.InvariantCulture));
			return;
		case TypeCode.Single:
			writer.WriteElement(StringTable.GetString(-1060923714), StringTable.GetString(-1060669625), ((float)value).ToString(CultureInfo.InvariantCulture));
			return;
		case TypeCode.Double:
			writer.WriteElement(StringTable.GetString(-1060681151), StringTable.GetString(-1060669625), ((double)value).ToString(CultureInfo.InvariantCulture));
			return;
		case TypeCode.Decimal:
			writer.WriteElement(StringTable.GetString(-1060916368), StringTable.GetString(-1060669625), ((decimal)value).ToString(CultureInfo.InvariantCulture));
			return;
		case TypeCode.DateTime:
			// Converted to UTC before formatting; ToUniversalTime treats a DateTime of Unspecified
			// kind as local time.
			writer.WriteElement(StringTable.GetString(-1060680787), StringTable.GetString(-1060669625), ((DateTime)value).ToUniversalTime().ToString(StringTable.GetString(-1060923863), CultureInfo.InvariantCulture));
			return;
		case TypeCode.String:
			// Only strings break out of the switch and reach the final write; Char and every
			// unlisted TypeCode return without output.
			break;
		case TypeCode.Char:
			return;
		}
		writer.WriteElement(StringTable.GetString(-1060681093), StringTable.GetString(-1060669625), value.ToString());
	}
}
