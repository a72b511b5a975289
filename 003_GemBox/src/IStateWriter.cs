/// <summary>
/// Accepts int, long, float and double values through setters, reports an int state, and resets.
/// </summary>
internal interface IStateWriter
{
    int GetState();
    void SetInt322(int value);
    void SetInt323(int value);
    void SetInt32(int value);
    void SetInt64(long value);
    void SetSingle(float value);
    void SetDouble(double value);
    void Reset();
}
