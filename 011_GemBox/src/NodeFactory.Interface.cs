/// <summary>
/// Exposes only IsStream, which tells whether the implementer is a stream.
/// </summary>
internal interface NodeFactory
{
	bool IsStream();
}
