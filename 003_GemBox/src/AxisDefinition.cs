/*
 * Holds the layout and appearance settings of one chart axis: edge coordinates that stay NaN until
 * set, optional horizontal and vertical alignment, fill, stroke and effect units, opacity,
 * placement, weight and several flags. The text format, path format, start and end caps and the
 * label source are each created on first request with this axis as their owner, then reused on
 * later calls. A new axis starts transparent, and IsOppositeTo relates this axis's placement to
 * another axis's mirrored flag.
 */
using System.Diagnostics;
internal sealed class AxisDefinition: ChartComponent
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private LabelSource metrics;
/// <summary>
/// The four edges start at NaN, which marks an edge not yet set; no getter swaps in a default, so
/// callers see NaN until a setter runs.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private double left=double.NaN;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private double top=double.NaN;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private double right=double.NaN;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private double bottom=double.NaN;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private OverlapMode? horizontalAlign;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private OverlapMode? verticalAlign;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private TextFormat textFormat;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private PathState pathFormat;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private CapStyle startCap;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private CapStyle endCap;
/// <summary>
/// These flags start false and are only changed by their setters; nothing else in the class reads
/// them.
/// </summary>
private bool enabled, visible, locked;
private double? opacity;
private DateUnit fill;
private DateUnit stroke;
private DateUnit effect;
private bool transparent;
private AxisBoundKind placement;
private double weight;
private bool mirrored;
/// <summary>
/// Only transparency is switched on here; opacity stays null, weight 0 and placement at its enum
/// default.
/// </summary>
internal AxisDefinition(Chart3 chart):base(chart){SetTransparent(true);}
public bool IsEnabled()
{
return enabled;
}
public void SetEnabled(bool value)
{
enabled=value;
}
public bool IsVisible()
{
return visible;
}
public void SetVisible(bool value)
{
visible=value;
}
public bool IsLocked()
{
return locked;
}
public void SetLocked(bool value)
{
locked=value;
}
/// <summary>
/// Casts the value returned by the base's ccsc to Chart3, so an owner of any other type throws
/// InvalidCastException.
/// </summary>
public Chart3 GetOwner()
{
return(Chart3)ccsc();
}
public LabelSource GetMetrics()
{
if(metrics==null)
metrics=new LabelSource(this);
return metrics;
}
public double GetLeft()
{
return left;
}
public void SetLeft(double value)
{
left=value;
}
public double GetTop()
{
return top;
}
public void SetTop(double value)
{
top=value;
}
public double? GetOpacity()
{
return opacity;
}
public void SetOpacity(double? value)
{
opacity=value;
}
public double GetRight()
{
return right;
}
public void SetRight(double value)
{
right=value;
}
public DateUnit GetFill()
{
return fill;
}
public void SetFill(DateUnit value)
{
fill=value;
}
public double GetBottom()
{
return bottom;
}
public void SetBottom(double value)
{
bottom=value;
}
public DateUnit GetStroke()
{
return stroke;
}
public void SetStroke(DateUnit value)
{
stroke=value;
}
public DateUnit GetEffect()
{
return effect;
}
public void SetEffect(DateUnit value)
{
effect=value;
}
/// <summary>
/// With no alignment set this returns the enum's zero value; HasHorizontalAlign is the only way to
/// tell that from an explicitly stored zero value, and the same holds for the vertical pair.
/// </summary>
public OverlapMode GetHorizontalAlign()
{
return horizontalAlign.GetValueOrDefault();
}
public void SetHorizontalAlign(OverlapMode value)
{
horizontalAlign=value;
}
public bool HasHorizontalAlign()
{
return horizontalAlign.HasValue;
}
public OverlapMode GetVerticalAlign()
{
return verticalAlign.GetValueOrDefault();
}
public void SetVerticalAlign(OverlapMode value)
{
verticalAlign=value;
}
public bool HasVerticalAlign()
{
return verticalAlign.HasValue;
}
public TextFormat GetTextFormat()
{
if(textFormat==null)
textFormat=new TextFormat(this);
return textFormat;
}
public PathState GetPathFormat()
{
// Visibility is switched on only when the format is first created; the instance is then reused, so
// a caller who hides it later keeps that state.
if(pathFormat==null) {
PathState format=pathFormat=new PathState(this);
format.SetVisible(true);
}
return pathFormat;
}
public bool IsTransparent()
{
return transparent;
}
public void SetTransparent(bool value)
{
transparent=value;
}
public CapStyle GetStartCap()
{
if(startCap==null)
startCap=new CapStyle(this);
return startCap;
}
public CapStyle GetEndCap()
{
if(endCap==null)
endCap=new CapStyle(this);
return endCap;
}
public AxisBoundKind GetPlacement()
{
return placement;
}
public void SetPlacement(AxisBoundKind value)
{
placement=value;
}
public double GetWeight()
{
return weight;
}
public void SetWeight(double value)
{
weight=value;
}
public bool IsMirrored()
{
return mirrored;
}
public void SetMirrored(bool value)
{
mirrored=value;
}
/// <summary>
/// Exclusive or: true when exactly one of "this axis is placed at Maximum" and "other is mirrored"
/// holds, e.g. Maximum with other not mirrored gives true, while Maximum with other mirrored gives
/// false; a null other throws.
/// </summary>
public bool IsOppositeTo(AxisDefinition other)
{
return(GetPlacement()==AxisBoundKind.Maximum)^other.IsMirrored();
}
}
