/// <summary>
/// Declares leveled logging with an optional numeric code, plus flushing.
/// </summary>
internal interface ILogSink
{
    void Log(int level, int code, string message);
    void Log(int level, string message);
    void Flush();
}
