/// <summary>
/// Break strengths numbered 0 to 3 in declared order, restrained to always.
/// </summary>
internal enum BreakStrength
{
    BreakRestrained,
    BreakPossible,
    BreakDesired,
    BreakAlways,
}
