/*
 * Holds the layout state of a table grid: its host, a render style that is kept non-null, a
 * spacing value, a frame and two size callbacks. Transform makes equal cell borders share one
 * instance. The side sizes and margins are read from the grid's rows, columns and cells, or from
 * the style's fill. CreateState creates a paragraph layout, while the item list of the element
 * source is not supported.
 */
using System.Linq;

internal sealed class LayoutBox:TableGrid,ElementSource
{
public LayoutBox(Host host)
{
// Starting with a fresh style means GetLayoutInfo returns an object even before SetLayoutInfo is
// called.
this.layoutInfo=new RenderStyle();
this.host=host;
}
public override Host GetHost(){return host;}
public override RenderStyle GetLayoutInfo(){return layoutInfo;}
/// <summary>
/// A null value is replaced with a new style, so the field stays non-null.
/// </summary>
public override void SetLayoutInfo(RenderStyle value){layoutInfo=value??new RenderStyle();}
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private RenderStyle layoutInfo;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private double defaultSize;
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private CachedValue<bool> cachedFlag;
/// <summary>
/// Each border is stored as its own key and value, so an equal border can be swapped for the first
/// instance stored.
/// </summary>
private readonly System.Collections.Generic.Dictionary<CellBorder,CellBorder> borderCache=new System.Collections.Generic.Dictionary<CellBorder,CellBorder>();
private FontFace frame;
public FontFace GetFrame()
{
return this.frame;
}
public void SetFrame(FontFace value)
{
this.frame=value;
}
private System.Action<double[]> onMeasured;
public System.Action<double[]> GetOnMeasured()
{
return this.onMeasured;
}
public void SetOnMeasured(System.Action<double[]> value)
{
this.onMeasured=value;
}
private System.Action<double[]> onArranged;
public System.Action<double[]> GetOnArranged()
{
return this.onArranged;
}
public void SetOnArranged(System.Action<double[]> value)
{
this.onArranged=value;
}
public override double GetDefaultSize()
{
return this.defaultSize;
}
/// <summary>
/// A null border becomes CellBorder.Empty, and a border whose hash is cached is returned unchanged.
/// Otherwise the first equal border wins: if b1 is stored first, a later equal b2 returns b1.
/// </summary>
public override CellBorder Transform(CellBorder a)
{
a??=CellBorder.Empty;
if(a.IsHashCached())
{
return a;
}
CellBorder value;
if(!this.borderCache.TryGetValue(a,out value))
{
this.borderCache.Add(a,a);
CellBorder.CacheHash(a);
value=a;
}
return value;
}
/// <summary>
/// The flag picks the row edges or the first column's cells for Left and Right. With a fixed size,
/// a left width of 4 gives 2. First and Last throw if the grid is empty.
/// </summary>
public override double GetSideSize(Side a,bool b=true)
{
switch(a)
{
case Side.Left:
double leftWidth=b?this.Rows().First<LayoutItem2>().GetLeft():this.Columns().First<Column>().Cells().First<GridCell>().GetSite(a).GetWidth();
return this.HasFixedSize()?leftWidth/2d:this.GetLayoutInfo().GetFill()[a].GetWidth()+this.GetFixedSize();
case Side.Right:
double rightWidth=b?this.Rows().Last<LayoutItem2>().GetRight():this.Columns().First<Column>().Cells().Last<GridCell>().GetSite(a).GetWidth();
return this.HasFixedSize()?rightWidth/2d:this.GetLayoutInfo().GetFill()[a].GetWidth()+this.GetFixedSize();
case Side.Top:
return this.HasFixedSize()?0d:this.GetLayoutInfo().GetFill()[a].GetWidth()+this.GetFixedSize();
case Side.Bottom:
return this.HasFixedSize()?this.Columns().Last<Column>().GetBottom():this.GetLayoutInfo().GetFill()[a].GetWidth()+this.GetFixedSize();
default:throw new System.NotSupportedException();
}
}
public override double GetSideMargin(Side a)
{
switch(a)
{
case Side.Left:
return this.Columns().First<Column>().Cells().First<GridCell>().GetMargin(a);
case Side.Right:
// The right margin comes from the offset cell of the last cell, not from that cell itself.
return this.Columns().First<Column>().Cells().Last<GridCell>().GetOffsetCell().GetMargin(a);
default:
throw new System.NotSupportedException();
}
}
/// <summary>
/// This is the value that GetDefaultSize returns.
/// </summary>
public void SetSpacing(double a)
{
this.defaultSize=a;
}
public override ClipRenderer CreateState()
=>new ParagraphLayout();
ItemList3 ElementSource.GetItems()
=>throw new System.NotSupportedException();
private readonly Host host;
}
