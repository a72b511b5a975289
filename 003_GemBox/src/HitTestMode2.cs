/// <summary>
/// Hit-test modes IsOn, IsInside and IsOutside; IsOn is zero and so the default.
/// </summary>
internal enum HitTestMode2 : int
{
    IsOn = 0,
    IsInside = 1,
    IsOutside = 2,
}
