/// <summary>
/// Single check that reports whether the implementer is ready.
/// </summary>
internal interface IReadinessCheck
{
    bool IsReady();
}
