/*
 * Keeps a list of parsed header items in step with the raw header body text they came from.
 * LinkedNodeList.SumWeightsFrom gives an item's offset in the body. Each edit splices new
 * serialized text in at that offset and then updates or removes the node, so the body and the list
 * always change together.
 */
using System;
using System.Globalization;
using System.Text;
using GemBox.Email.Mime;

abstract class HeaderEditor
{
	/// <summary>
	/// Null unless recordChanges was true.
	/// </summary>
	protected readonly LinkedNodeList ItemList;
	private Header header;

	protected HeaderEditor(bool recordChanges, Header header)
	{
		if (recordChanges)
			ItemList = new LinkedNodeList();
		if (header != null)
		{
			this.header = header;
			LoadBody(this.header.Body);
		}
	}

	public LinkedNodeList GetItemList()
	{
		return ItemList;
	}

	public Header GetHeader()
	{
		return header;
	}

	public void SetHeader(Header value)
	{
		this.header = value ?? throw new ArgumentNullException(StringPool.GetString(-1530331427));
	}

	private void RecordChange(HeaderItem item, string serializedValue)
	{
		// Replaces GetLength characters at the item's offset with the new text. For example,
		// offset 10, length 5 and a 9-character value replace body characters 10–14 and shift
		// later text by 4.
		int position = LinkedNodeList.SumWeightsFrom(item);
		var builder = new StringBuilder(GetHeader().Body);
		builder.Remove(position, item.GetLength());
		builder.Insert(position, serializedValue);
		SetBody(builder.ToString());
	}

	protected void SetBody(string value)
	{
		GetHeader().UpdateBody(value, true, false, true);
	}

	protected void ReplaceItem<T>(SizedNode<T> item, T value)
	{
		RecordChange(item, item.GetLengthFunc()(value));
		// Assign comes after RecordChange, so the splice uses the item's length from before the
		// new value.
		item.Assign(value);
	}

	protected void RemoveItem(HeaderItem item)
	{
		SetBody(GetHeader().Body.Remove(LinkedNodeList.SumWeightsFrom(item), item.GetLength()));
		ItemList.RemoveNode(item);
	}

	/// <summary>
	/// A null value removes the item, if there is one. A missing item is appended to the end of the
	/// body as a formatted line and added to the list with that line's length. An existing item is
	/// rewritten in place under its own header name.
	/// </summary>
	protected void UpdateItem<T>(string name, Func<T, string> serializer, T value, ref OptionalValue2<T> item)
	{
		if (serializer == null)
			serializer = SizedNode<T>.ToText<T>;

		if (Equals(value, null))
		{
			if (item != null)
			{
				RemoveItem(item);
				item = null;
			}
			return;
		}

		if (item == null)
		{
			string serializedLine = string.Format(CultureInfo.InvariantCulture, StringPool.GetString(-1530331440), name, serializer(value));
			SetBody(GetHeader().Body + serializedLine);
			item = new OptionalValue2<T>(name, value, serializedLine.Length, serializer);
			ItemList.Add(item);
		}
		else
		{
			string serializedLine = string.Format(CultureInfo.InvariantCulture, StringPool.GetString(-1530331440), item.GetHeaderName(), serializer(value));
			RecordChange(item, serializedLine);
			item.Assign(value);
		}
	}

	public void LoadBody(string headerBody)
	{
		if (string.IsNullOrEmpty(headerBody))
			return;
		using (var reader = new StringCharReader(headerBody))
			MimeHeaderSerializer.ParseHeaderValue(this, reader);
	}
}
