/*
 * Represents an editable header value made of a disposition type plus optional file-name, date and
 * size parameters, each held as a token node. The string constructor parses one atom token, allows
 * whitespace around it, and throws if anything else remains. The parameter setters pass a lazily
 * cached formatting delegate to UpdateFormattedField; a null size or date instead removes that
 * parameter's range and clears its field. The Set...Token methods store a parsed node and add it
 * to History.
 */
using System;
using System.Globalization;
using System.Text;

internal sealed class ContentDispositionHeader : EditableTextBase
{
	#region Fields

	private SizedNode<string> dispositionType;
	private ParameterValue<string> fileName;
	private ParameterValue<DateTime> dateCreated;
	private ParameterValue<DateTime> dateModified;
	private ParameterValue<DateTime> dateRead;
	private ParameterValue<int> size;

	#endregion

	#region ContentDispositionHeader(AddressHeader)

	public ContentDispositionHeader(AddressHeader prototype) : base(true, prototype) { }

	#endregion

	#region ContentDispositionHeader(string)

	public ContentDispositionHeader(string content) : base(true, null)
	{
		// Null or empty content is refused before any parsing.
		if (string.IsNullOrEmpty(content))
			throw new ArgumentException(ResourceStrings.GetString(-1865052815), ResourceStrings.GetString(-1865052837));

		// The reader is disposed in the finally block whether parsing succeeds or throws.
		DisposableResource substream = new StringCharReader(content);
		try
		{
			var sb = new StringBuilder();
			// Reads leading whitespace, one atom into sb, then trailing whitespace; a non-negative
			// GetEndIndex() after that is rejected with a FormatException.
			HeaderCodec2.SkipWhitespace(substream, true);
			HeaderCodec2.ReadHeaderToken(substream, sb, TokenKind.Atom, false, true, false);
			HeaderCodec2.SkipWhitespace(substream, false);

			if (substream.GetEndIndex() >= 0)
				throw new FormatException(ResourceStrings.GetString(-1865052864));
			this.SetDispositionTypeToken(new SizedNode<string>(sb.ToString()));
		}
		finally
		{
			((IDisposable)substream).Dispose();
		}
	}

	#endregion

	#region GetDispositionType

	public string GetDispositionType()
	{
		return dispositionType.GetValue();
	}

	#endregion

	#region SetDispositionType

	public void SetDispositionType(string value)
	{
		if (string.IsNullOrEmpty(value))
			throw new ArgumentException(ResourceStrings.GetString(-1865052757), ResourceStrings.GetString(-1865052677));

		// Empty values are refused; otherwise the existing node and the new value go to
		// SetTypedValue.
		this.SetTypedValue<string>(this.dispositionType, value);
	}

	#endregion

	#region FileName

	public string FileName
	{
		get
		{
			if (fileName != null)
				return fileName.GetValue();
			return null;
		}
		set
		{
			// An empty string is passed on as null. The encoder delegate is built on first use and
			// cached in DelegateCache, so later sets on any instance reuse it.
			string pa = ResourceStrings.GetString(-1865052704);
			Func<string, string> q = ContentDispositionHeader.DelegateCache.FileNameEncoder;
			if (q == null)
			{
				q = new Func<string, string>(EncodeFileName);
				ContentDispositionHeader.DelegateCache.FileNameEncoder = q;
			}
			this.UpdateFormattedField<string>(pa, q, string.IsNullOrEmpty(value) ? null : value, ref fileName);
		}
	}

	#endregion

	#region GetCreationDate

	public DateTime? GetCreationDate()
	{
		if (dateCreated != null)
			return new DateTime?(dateCreated.GetValue());
		return null;
	}

	#endregion

	#region SetCreationDate

	public void SetCreationDate(DateTime? value)
	{
		this.SetDateTime(ResourceStrings.GetString(-1865052719), value, ref dateCreated);
	}

	#endregion

	#region GetModificationDate

	public DateTime? GetModificationDate()
	{
		if (dateModified != null)
			return new DateTime?(dateModified.GetValue());
		return null;
	}

	#endregion

	#region SetModificationDate

	public void SetModificationDate(DateTime? value)
	{
		this.SetDateTime(ResourceStrings.GetString(-1865052723), value, ref dateModified);
	}

	#endregion

	#region GetReadDate

	public DateTime? GetReadDate()
	{
		if (dateRead != null)
			return new DateTime?(dateRead.GetValue());
		return null;
	}

	#endregion

	#region SetReadDate

	public void SetReadDate(DateTime? value)
	{
		this.SetDateTime(ResourceStrings.GetString(-1865053147), value, ref dateRead);
	}

	#endregion

	#region GetSize

	public int? GetSize()
	{
		if (size != null)
			return new int?(size.GetValue());
		return null;
	}

	#endregion

	#region SetSize

	public void SetSize(int? value)
	{
		// A null size removes the parameter's range and forgets its node. A value is formatted
		// with the invariant culture, so 12345 is written as 12345 with no group separator.
		if (!value.HasValue)
		{
			this.RemoveRange(size);
			size = null;
			return;
		}

		string pa = ResourceStrings.GetString(-1865161936);
		Func<int, string> w = ContentDispositionHeader.DelegateCache.SizeFormatter;
		if (w == null)
		{
			w = new Func<int, string>(FormatSize);
			ContentDispositionHeader.DelegateCache.SizeFormatter = w;
		}
		this.UpdateFormattedField<int>(pa, w, value.Value, ref size);
	}

	/// <summary>
	/// Shared by the three date setters: propertyName selects the parameter, and target is passed
	/// by ref so UpdateFormattedField can create or update that field; a null value removes it, as
	/// in SetSize.
	/// </summary>
	private void SetDateTime(string propertyName, DateTime? value, ref ParameterValue<DateTime> target)
	{
		if (value.HasValue)
		{
			string pa = propertyName;
			Func<DateTime, string> w = ContentDispositionHeader.DelegateCache.DateFormatter;
			if (w == null)
			{
				w = new Func<DateTime, string>(DateTimeText.FormatQuoted);
				ContentDispositionHeader.DelegateCache.DateFormatter = w;
			}
			this.UpdateFormattedField<DateTime>(pa, w, value.Value, ref target);
			return;
		}
		this.RemoveRange(target);
		target = null;
	}

	private static string FormatSize(int value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	private static string EncodeFileName(string value)
	{
		return HeaderCodec2.EncodeToken(value, TokenKind.HeaderParameter, false);
	}

	#endregion

	#region Token setters

	/// <summary>
	/// Each token setter replaces its field and appends the node to History; an earlier node stays
	/// in History, since nothing removes it.
	/// </summary>
	public void SetDispositionTypeToken(SizedNode<string> value)
	{
		this.dispositionType = value;
		History.Add(value);
	}

	public void SetFileNameToken(ParameterValue<string> value)
	{
		this.fileName = value;
		History.Add(value);
	}

	public void SetCreationDateToken(ParameterValue<DateTime> value)
	{
		this.dateCreated = value;
		History.Add(value);
	}

	public void SetModificationDateToken(ParameterValue<DateTime> value)
	{
		this.dateModified = value;
		History.Add(value);
	}

	public void SetReadDateToken(ParameterValue<DateTime> value)
	{
		this.dateRead = value;
		History.Add(value);
	}

	public void SetSizeToken(ParameterValue<int> value)
	{
		this.size = value;
		History.Add(value);
	}

	#endregion

	#region DelegateCache

	/// <summary>
	/// Static slots shared by all instances; each one is filled the first time its delegate is
	/// needed and reused afterwards.
	/// </summary>
	private static class DelegateCache
	{
		public static Func<string, string> FileNameEncoder;
		public static Func<int, string> SizeFormatter;
		public static Func<DateTime, string> DateFormatter;
	}

	#endregion
}
