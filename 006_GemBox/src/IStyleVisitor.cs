/// <summary>
/// Pairs reading through a BinaryDataReader with writing through a PaddedStringWriter.
/// </summary>
internal interface IStyleVisitor
{
	void Accept(BinaryDataReader reader);

	void Visit(PaddedStringWriter writer);
}
