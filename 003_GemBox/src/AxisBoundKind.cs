/// <summary>
/// Picks how an axis bound is set; Automatic is zero and so the default.
/// </summary>
internal enum AxisBoundKind : int
{
    Automatic = 0,
    Specific = 1,
    Maximum = 2,
}
