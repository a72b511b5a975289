#nullable enable

/// <summary>Represents a name record whose value is read with a given text encoding.</summary>
internal sealed class NameRecord
{

	/// <summary>
	/// A font name record: two ids read in order, then a value decoded with the chosen encoding.
	/// </summary>
	private readonly ushort platformId;

	private readonly ushort encodingId;

	private string value = string.Empty;

	private readonly System.Text.Encoding encoding;

	/// <summary>Creates a new <see cref="NameRecord"/> class.</summary>
	/// <param name="platformId">The first identifier of the record.</param>
	/// <param name="encodingId">The second identifier of the record.</param>
	/// <param name="encoding">Encoding to use.</param>
	public NameRecord(ushort platformId, ushort encodingId, System.Text.Encoding encoding)
	{
		this.platformId = platformId;
		this.encodingId = encodingId;
		this.encoding = encoding;
		// The value starts empty until ReadValue is called.
		SetValue(string.Empty);
	}

	public ushort PlatformId() => platformId;

	public ushort EncodingId() => encodingId;

	public string Value() => value;

	private void SetValue(string value) => this.value = value;

	/// <summary>Gets the encoding used to read the value.</summary>
	public System.Text.Encoding Encoding() => encoding;

	/// <summary>
	/// Loads <see cref="NameRecord"/> from the <paramref name="reader"/> stream using big-endian UTF-16 encoding.
	/// </summary>
	/// <param name="reader">A reader to use.</param>
	public static NameRecord Read(BigEndianReader reader) => Read(reader, System.Text.Encoding.BigEndianUnicode);

	/// <summary>Loads <see cref="NameRecord"/> from the <paramref name="reader"/> stream.</summary>
	/// <param name="reader">A reader to use.</param>
	/// <param name="encoding">Encoding to use.</param>
	public static NameRecord Read(BigEndianReader reader, System.Text.Encoding encoding)
	{
		// The ids are read in argument order, platform first and then encoding, so the stream
		// order must match.
		return new NameRecord(
			reader.ReadEnumUInt16(),
			reader.ReadEnumUInt16(),
			encoding);
	}

	/// <summary>Loads the value from the <paramref name="reader"/> stream.</summary>
	/// <param name="reader">A reader to use.</param>
	public void ReadValue(BigEndianReader reader)
	{
		// NUL characters are removed, so single-byte text read through a two-byte encoding, or the
		// reverse, yields no embedded zeros.
		SetValue(reader.ReadString(PlatformId(), Encoding())
			.Replace("\0", string.Empty));
	}
}
