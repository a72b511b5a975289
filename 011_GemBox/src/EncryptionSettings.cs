/// <summary>
/// Holds a name, limited to 1..31 characters by SetName, together with five byte buffers of fixed
/// sizes: a 16-byte key, an 8-byte IV and an 8-byte salt, plus a 4-byte prefix and a 4-byte check.
/// Each buffer is read and written through DocumentContainer helpers that receive that size.
/// </summary>
internal class EncryptionSettings
{
	private string name;

	private byte[] key;

	private byte[] prefix;

	private byte[] iv;

	private byte[] salt;

	private byte[] check;

	/// <summary>
	/// The constructor stores the name without the length checks SetName applies.
	/// </summary>
	internal EncryptionSettings(string name)
	{
		this.name = name;
	}

	public string GetName()
	{
		return this.name;
	}

	public void SetName(string value)
	{
		// Null and empty names are rejected before the length check, so value.Length is never read
		// from null.
		if (value == null || value.Length == 0)
		{
			throw new TextProcessingException(StringTable.GetString(-1060891941));
		}
		if (value.Length > 31)
		{
			throw new TextProcessingException(StringTable.GetString(-1060892146));
		}
		this.name = value;
	}

	internal byte[] GetKey()
	{
		return DocumentContainer.GetOrCreateBuffer(this.key, 16);
	}

	internal void SetKey(byte[] value)
	{
		DocumentContainer.AssignBuffer(value, 16, ref this.key);
	}

	internal byte[] GetPrefix()
	{
		return DocumentContainer.GetOrCreateBuffer(this.prefix, 4);
	}

	internal void SetPrefix(byte[] value)
	{
		DocumentContainer.AssignBuffer(value, 4, ref this.prefix);
	}

	internal byte[] GetIv()
	{
		return DocumentContainer.GetOrCreateBuffer(this.iv, 8);
	}

	internal void SetIv(byte[] value)
	{
		DocumentContainer.AssignBuffer(value, 8, ref this.iv);
	}

	internal byte[] GetSalt()
	{
		return DocumentContainer.GetOrCreateBuffer(this.salt, 8);
	}

	internal void SetSalt(byte[] value)
	{
		DocumentContainer.AssignBuffer(value, 8, ref this.salt);
	}

	internal byte[] GetCheck()
	{
		return DocumentContainer.GetOrCreateBuffer(this.check, 4);
	}

	internal void SetCheck(byte[] value)
	{
		DocumentContainer.AssignBuffer(value, 4, ref this.check);
	}
}
