/// <summary>
/// Two percentile modes, with Inc as the zero default and Exc as 1.
/// </summary>
internal enum PercentileMode
{
    Inc = 0,
    Exc = 1
}
