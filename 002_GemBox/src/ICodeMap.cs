/// <summary>
/// Extends IDrawingMetrics with a test of whether a code of a given length is mapped, and with
/// mapping a code to an integer.
/// </summary>
internal interface ICodeMap : IDrawingMetrics
{
    bool IsMapped(int code, int length);

    int MapCode(int code);
}
