/// <summary>
/// Declares writing ints, counts, floats and doubles at a settable position, then flushing.
/// </summary>
internal interface IFlushable
{
    int BufferOffset();
    void WriteValue(int value);
    void WriteInt32(int value);
    void WriteCount(int count);
    void SetPosition(long position);
    void WriteSingle(float value);
    void WriteDouble(double value);
    void Flush();
}
