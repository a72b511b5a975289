/// <summary>
/// Supplies a FontMetrics3 through one parameterless GetMetrics call.
/// </summary>
internal interface IFontMetricsSource
{
    FontMetrics3 GetMetrics();
}
