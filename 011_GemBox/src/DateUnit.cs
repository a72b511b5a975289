/// <summary>
/// Unit for a date quantity: days, months or years; Days is 0.
/// </summary>
internal enum DateUnit
{
    Days,
    Months,
    Years,
}
