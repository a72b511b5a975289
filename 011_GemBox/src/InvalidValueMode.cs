/// <summary>
/// Chooses how invalid values are handled: fix, report or throw, with Fix as 0.
/// </summary>
internal enum InvalidValueMode
{
    Fix,
    ReportInvalid,
    ThrowException,
}
