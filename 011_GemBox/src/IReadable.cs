/// <summary>
/// Sequential binary reader. Unsigned reads widen their result, so ReadUInt16 returns an int and
/// ReadUInt32 returns a long.
/// </summary>
internal interface IReadable
{
	int GetPosition();

	byte ReadByte();

	byte PeekByte();

	short ReadInt16();

	int ReadInt32();

	int ReadUInt16();

	long ReadInt64();

	long ReadUInt32();

	float ReadSingle();

	double ReadDouble();

	int Skip(int count);
}
