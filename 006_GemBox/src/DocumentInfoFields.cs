using System.Diagnostics;

internal struct DocumentInfoFields {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string Key;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string Author;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string Title;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string Subject;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string Keywords;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string Creator;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string Producer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string CreationDate;

	/// <summary>
	/// Key is passed through unchanged, and the other seven fields are parsed with
	/// BigIntMath.ParseHex. They are passed in the order Title, Subject, Author, Producer,
	/// CreationDate, Keywords and Creator, which differs from the order in which the fields are
	/// declared.
	/// </summary>
	public dje_z7ZBT654QTUVQ2BQRY5YJEY4SEHK8PKUK3W_ejd ToDocumentInfo() {
		return new dje_z7ZBT654QTUVQ2BQRY5YJEY4SEHK8PKUK3W_ejd(
			Key,
			BigIntMath.ParseHex(Title),
			BigIntMath.ParseHex(Subject),
			BigIntMath.ParseHex(Author),
			BigIntMath.ParseHex(Producer),
			BigIntMath.ParseHex(CreationDate),
			BigIntMath.ParseHex(Keywords),
			BigIntMath.ParseHex(Creator)
		);
	}
}
