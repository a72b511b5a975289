internal interface IStrokeStyle
{
PreciseRect GetFillBrush();
void SetFillBrush(PreciseRect brush);
PreciseRect GetLineBrush();
void SetLineBrush(PreciseRect brush);
double GetOpacity();
double GetLineWidth();
bool HasStyle(FloatingObject item);
PreciseRect GetStyleBrush(FloatingObject item);
/// <summary>
/// The returned style must be independent of this one, so that SetFillBrush or SetLineBrush on the
/// copy does not change the original.
/// </summary>
IStrokeStyle Clone();
}
