/*
 * Edits a Content-Disposition header through typed fields, each holding the node for one part: the
 * disposition type and the filename, creation, modification, read and size parameters. Every node
 * is also added to the base class ItemList, so a field and the list share the same object. Setters
 * go through UpdateItem with a formatter for each value type. Clearing a date or the size removes
 * its node and nulls the field.
 */
using System;
using System.Globalization;
using System.Text;
using GemBox.Email.Mime;

internal sealed class ContentDisposition2 : HeaderEditor
{
	private SizedNode<string> dispositionType;
	private OptionalValue2<string> fileName;
	private OptionalValue2<DateTime> creationDate;
	private OptionalValue2<DateTime> modificationDate;
	private OptionalValue2<DateTime> readDate;
	private OptionalValue2<int> size;

	public ContentDisposition2(Header header) : base(true, header)
	{
	}

	/// <summary>
	/// Null or empty input raises ArgumentException. Otherwise the constructor skips leading
	/// whitespace, reads one atom token and skips trailing whitespace, and a non-negative
	/// GetSecondaryCode from the reader after that raises FormatException.
	/// </summary>
	public ContentDisposition2(string dispositionType) : base(true, null)
	{
		if (string.IsNullOrEmpty(dispositionType))
			throw new ArgumentException(StringPool.GetString(-1530310343), StringPool.GetString(-1530334834));

		using (DisposableBase reader = new StringCharReader(dispositionType))
		{
			StringBuilder token = new StringBuilder();
			MimeTokens.SkipWhitespace(reader, true);
			MimeTokens.ReadToken(reader, token, TokenKind.Atom, false, true, false);
			MimeTokens.SkipWhitespace(reader, false);
			if (reader.GetSecondaryCode() >= 0)
				throw new FormatException(StringPool.GetString(-1530334847));
			AssignDispositionType(new SizedNode<string>(token.ToString()));
		}
	}

	public string GetDispositionType()
	{
		return dispositionType.GetItem();
	}

	public void SetDispositionType(string value)
	{
		if (string.IsNullOrEmpty(value))
			throw new ArgumentException(StringPool.GetString(-1530334786), StringPool.GetString(-1530334738));
		ReplaceItem(dispositionType, value);
	}

	public string FileName
	{
		get
		{
			if (fileName != null)
				return fileName.GetItem();
			return null;
		}
		set
		{
			// An empty file name is turned into null before it reaches UpdateItem, so empty and
			// null are treated the same.
			UpdateItem(StringPool.GetString(-1530334751), EncodeParameter, string.IsNullOrEmpty(value) ? null : value, ref fileName);
		}
	}

	public DateTime? GetCreationDate()
	{
		if (creationDate != null)
			return creationDate.GetItem();
		return null;
	}

	public void SetCreationDate(DateTime? value)
	{
		SetDate(StringPool.GetString(-1530334736), value, ref creationDate);
	}

	public DateTime? GetModificationDate()
	{
		if (modificationDate != null)
			return modificationDate.GetItem();
		return null;
	}

	public void SetModificationDate(DateTime? value)
	{
		SetDate(StringPool.GetString(-1530331620), value, ref modificationDate);
	}

	public DateTime? GetReadDate()
	{
		if (readDate != null)
			return readDate.GetItem();
		return null;
	}

	public void SetReadDate(DateTime? value)
	{
		SetDate(StringPool.GetString(-1530331612), value, ref readDate);
	}

	public int? GetSize()
	{
		if (size != null)
			return size.GetItem();
		return null;
	}

	public void SetSize(int? value)
	{
		if (!value.HasValue)
		{
			// Clearing removes the node from the header and drops the field, so GetSize returns
			// null afterwards.
			RemoveItem(size);
			size = null;
			return;
		}
		UpdateItem(StringPool.GetString(-1530331596), FormatInt, value.Value, ref size);
	}

	private void SetDate(string name, DateTime? value, ref OptionalValue2<DateTime> item)
	{
		if (value.HasValue)
		{
			UpdateItem(name, MailDateTime.FormatQuotedDate, value.Value, ref item);
			return;
		}
		RemoveItem(item);
		item = null;
	}

	/// <summary>
	/// Invariant culture keeps the parameter independent of the current culture; for example, 12345
	/// stays "12345" with no group separator.
	/// </summary>
	private static string FormatInt(int value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	private static string EncodeParameter(string value)
	{
		return MimeTokens.EncodeToken(value, TokenKind.HeaderParameter, false);
	}

	/// <summary>
	/// Each Assign method sets its field and appends to ItemList without checking for an earlier
	/// node. Calling one twice leaves two nodes in the list while the field holds only the last.
	/// </summary>
	public void AssignDispositionType(SizedNode<string> item)
	{
		dispositionType = item;
		ItemList.Add(item);
	}

	public void AssignFileName(OptionalValue2<string> item)
	{
		fileName = item;
		ItemList.Add(item);
	}

	public void AssignCreationDate(OptionalValue2<DateTime> item)
	{
		creationDate = item;
		ItemList.Add(item);
	}

	public void AssignModificationDate(OptionalValue2<DateTime> item)
	{
		modificationDate = item;
		ItemList.Add(item);
	}

	public void AssignReadDate(OptionalValue2<DateTime> item)
	{
		readDate = item;
		ItemList.Add(item);
	}

	public void AssignSize(OptionalValue2<int> item)
	{
		size = item;
		ItemList.Add(item);
	}
}
