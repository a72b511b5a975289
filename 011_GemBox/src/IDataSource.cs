/// <summary>
/// Represents a provider of a document source.
/// </summary>
internal interface IDataSource
{
	DocumentSource GetSource();

	/// <summary>
	/// The inherited Object.ToString already satisfies this member, so implementers need not
	/// override it.
	/// </summary>
	string ToString();
}
