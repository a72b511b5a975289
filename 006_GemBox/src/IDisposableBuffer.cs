/// <summary>
/// Buffer that reports its capacity, takes dimension, length, scale and ratio settings, and can be
/// flushed.
/// </summary>
internal interface IDisposableBuffer
{
	int GetCapacity();

	void SetWidth(int value);

	void SetHeight(int value);

	void SetDepth(int value);

	void SetLength(long value);

	void SetScale(float value);

	void SetRatio(double value);

	void Flush();
}
