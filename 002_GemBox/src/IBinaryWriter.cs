/// <summary>
/// Writes short, int, word, long, float and double values to a resettable buffer, and can also read
/// an int.
/// </summary>
internal interface IBinaryWriter
{
	int ReadIntValue();
	void WriteShortValue(int value);
	void WriteIntValue(int value);
	void WriteWordValue(int value);
	void WriteLongValue(long value);
	void WriteFloatValue(float value);
	void WriteDoubleValue(double value);
	void ResetBuffer();
}
