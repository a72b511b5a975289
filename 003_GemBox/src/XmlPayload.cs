/*
 * Raw byte payload that can be parsed as an XML document or copied out.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

internal sealed class XmlPayload : XmlPayloadBase<XmlPayload>
{
	private byte[] payload;

	public XmlPayload()
		: this((byte[])null)
	{
	}

	public XmlPayload(byte[] data)
	{
		SetPayload(data);
	}

	private XmlPayload(XmlPayload source)
	{
		Guard.NotNull(source, StringTable.GetLabel(-535578578));
		// Copies share the same byte array, not a duplicate of it.
		SetPayload(source.GetPayload());
	}

	internal byte[] GetPayload()
	{
		return payload;
	}

	private void SetPayload(byte[] value)
	{
		payload = value;
	}

	public XDocument ToXDocument()
	{
		byte[] data = GetPayload();
		if (data == null)
		{
			return null;
		}
		int length = data.Length;
		int index;
		// Trims trailing bytes equal to 0 or 15 before parsing. For example, data ending "...>",
		// 0, 15 keeps everything up to '>'. The loop stops at index 1, so the first byte is never
		// trimmed.
		for (index = length - 1; index > 0; index--)
		{
			byte value = data[index];
			bool isPadding;
			if (value != 0 && value != 15)
			{
				isPadding = false;
			}
			else
			{
				isPadding = true;
			}
			if (isPadding)
			{
				length--;
			}
			else
			{
				break;
			}
		}
		using (MemoryStream memoryStream = new MemoryStream(data, 0, length))
		{
			using (StreamReader input = new StreamReader(memoryStream, Encoding.UTF8))
			{
				// DTDs are parsed with no resolver, so external references are not fetched, and
				// characters expanded from entities are capped at 10,000,000. Whitespace-only
				// nodes are dropped.
				XmlReaderSettings settings = new XmlReaderSettings
				{
					DtdProcessing = DtdProcessing.Parse,
					IgnoreWhitespace = true,
					MaxCharactersFromEntities = 10000000L,
					XmlResolver = null
				};
				using (XmlReader xmlReader = XmlReader.Create(input, settings))
				{
					return XDocument.Load(xmlReader);
				}
			}
		}
	}

	public byte[] ToBytes()
	{
		// Returns a new array, so changes to it do not reach the stored payload.
		byte[] array = new byte[GetPayload().Length];
		GetPayload().AsSpan<byte>().CopyTo(array);
		return array;
	}

	public XmlPayload Copy()
	{
		return new XmlPayload(this);
	}
}
