internal interface IFormatState : System.IEquatable<IFormatState>
{
/// <summary>
/// This returns a reference into the state itself. Writing through it changes the value that Equals
/// compares, so do not mutate a state while it is held as a dictionary or set key.
/// </summary>
ref CacheKey GetFlagsRef();
FontSelectionBase GetPaint();
void SetPaint(FontSelectionBase paint);
bool IsLocked();
void SetLocked(bool locked);
bool IsHidden();
}
