/*
 * Writes numbers from byte to double width and reports its position; WriteByte and WriteInt16 take
 * int arguments.
 */
namespace GemBox.Presentation;

interface IPrimitiveWriter
{
	int GetPosition();

	void WriteByte(int value);

	void WriteInt16(int value);

	void WriteInt32(int value);

	void WriteInt64(long value);

	void WriteSingle(float value);

	void WriteDouble(double value);

	void Flush();
}
