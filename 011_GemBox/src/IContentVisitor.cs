/// <summary>
/// Two members: one takes a ByteReader, the other a RecordWriter2, and both return nothing.
/// </summary>
interface IContentVisitor
{
	void __nfea83a5aad673bd781a97566(ByteReader p0);

	void __n29c81c71696793517ae688f2(RecordWriter2 p0);
}
