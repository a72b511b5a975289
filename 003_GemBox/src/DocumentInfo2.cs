/*
 * Holds document metadata as a plain property bag of strings and nullable dates that setters store
 * unchanged and without validation, plus one keyword list created with the object. The list is
 * never replaced, so callers edit keywords through the instance GetKeywords returns. Keywords are
 * immutable KeywordEntry values that pair a key with an optional value, and the list carries its
 * own description.
 */
#pragma warning disable

sealed class DocumentInfo2
{
	private string m_title;
	private string m_author;
	private string m_subject;
	/// <summary>
	/// Null means the date is unset; the same holds for the modified and expiry dates.
	/// </summary>
	private System.Nullable<System.DateTimeOffset> m_creationDate;
	private string m_creator;
	private string m_producer;
	private string m_category;
	private string m_comments;
	private string m_company;
	private string m_manager;
	private string m_copyright;
	private string m_version;
	private System.Nullable<System.DateTimeOffset> m_modifiedDate;
	private System.Nullable<System.DateTimeOffset> m_expiryDate;
	/// <summary>
	/// Readonly and without a setter, so every GetKeywords call returns this same instance and
	/// changes made through it stay with this object.
	/// </summary>
	private readonly DocumentInfo2.KeywordList m_keywords = new DocumentInfo2.KeywordList(); 

	public string GetTitle()
	{
		return m_title;
	}

	public void SetTitle(string value)
	{
		m_title = value;
	}

	public string GetAuthor()
	{
		return m_author;
	}

	public void SetAuthor(string value)
	{
		m_author = value;
	}

	public DocumentInfo2.KeywordList GetKeywords()
	{
		return m_keywords;
	}

	public string GetSubject()
	{
		return m_subject;
	}

	public void SetSubject(string value)
	{
		m_subject = value;
	}

	public System.Nullable<System.DateTimeOffset> GetCreationDate()
	{
		return m_creationDate;
	}

	public void SetCreationDate(System.Nullable<System.DateTimeOffset> value)
	{
		m_creationDate = value;
	}

	public string GetCreator()
	{
		return m_creator;
	}

	public void SetCreator(string value)
	{
		m_creator = value;
	}

	public string GetProducer()
	{
		return m_producer;
	}

	public void SetProducer(string value)
	{
		m_producer = value;
	}

	public string GetCategory()
	{
		return m_category;
	}

	public void SetCategory(string value)
	{
		m_category = value;
	}

	public string GetComments()
	{
		return m_comments;
	}

	public void SetComments(string value)
	{
		m_comments = value;
	}

	public string GetCompany()
	{
		return m_company;
	}

	public void SetCompany(string value)
	{
		m_company = value;
	}

	public string GetManager()
	{
		return m_manager;
	}

	public void SetManager(string value)
	{
		m_manager = value;
	}

	public string GetCopyright()
	{
		return m_copyright;
	}

	public void SetCopyright(string value)
	{
		m_copyright = value;
	}

	public string GetVersion()
	{
		return m_version;
	}

	public void SetVersion(string value)
	{
		m_version = value;
	}

	public System.Nullable<System.DateTimeOffset> GetModifiedDate()
	{
		return m_modifiedDate;
	}

	public void SetModifiedDate(System.Nullable<System.DateTimeOffset> value)
	{
		m_modifiedDate = value;
	}

	public System.Nullable<System.DateTimeOffset> GetExpiryDate()
	{
		return m_expiryDate;
	}

	public void SetExpiryDate(System.Nullable<System.DateTimeOffset> value)
	{
		m_expiryDate = value;
	}

	/// <summary>
	/// An ordinary Collection of entries, so insertion order is kept and duplicate keys are
	/// allowed.
	/// </summary>
	public sealed class KeywordList : System.Collections.ObjectModel.Collection<KeywordEntry>
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private string m_description;

		public KeywordList()
		{
		}

		public string GetDescription()
		{
			return m_description;
		}

		public void SetDescription(string value)
		{
			m_description = value;
		}

		public void Add8(string a, string b)
		{
			Add(new KeywordEntry(a, b));
		}

		/// <summary>
		/// Adds an entry whose value is null, which ToString then prints as the key alone.
		/// </summary>
		public void Add9(string a)
		{
			Add(new KeywordEntry(a));
		}
	}

	/// <summary>
	/// Both fields are readonly, so an entry never changes after construction; a default instance
	/// has a null key and a null value.
	/// </summary>
	public struct KeywordEntry
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly string key;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly string value;

		public KeywordEntry(string theName, string theValue)
		{
			key = theName;
			value = theValue;
		}

		public KeywordEntry(string theName) : this(theName, null) { }

		public readonly string GetKey()
		{
			return key;
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly string Value { get { return value; } }

		/// <summary>
		/// Builds "key = value" followed by a label suffix; e.g. key "a" with value "b" gives "a =
		/// b" plus that suffix, a null value yields just "a", and a default entry yields null.
		/// </summary>
		public override string ToString()
		{
			string value = GetKey();

			if (Value != null)
			{
				value += " = " + Value + StringTable.GetLabel(-535621368);
			}

			return value;
		}
	}
}
