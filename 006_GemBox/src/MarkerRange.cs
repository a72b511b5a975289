/*
 * Holds a labeled span from a start to an end marker node; Children walks the nodes between them
 * in order and merges the Element7 nodes' Quads into one bounding Quad.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class MarkerRange: IRecordSource
{
private readonly string label;
private readonly RangeMarkerNode start;
private readonly RangeMarkerNode end;
public MarkerRange(
RangeMarkerNode start,
RangeMarkerNode end,
string label)
{
this.start=start;
this.end=end;
this.label=label;
}

internal string GetLabel()
{
return label;
}


internal RangeMarkerNode GetStart()
{
return start;
}


internal RangeMarkerNode GetEnd()
{
return end;
}


public Quad Children()
{
var bounds=Quad.BoundingOf(this.EnumerateNodes().OfType<Element7>().Select(
(Element7 element)=>
element.Children()));

return bounds;
}


private IEnumerable<ContentNode>EnumerateNodes()
{
yield return GetStart();

// Stops at the end marker; if it is never met, the walk runs to the chain's last node and still
// yields end.
for(var node=GetStart().GetNext();node!=null;node=node.GetNext())
if(node!=GetEnd())

yield return node; else break;

yield return GetEnd();
}


public override string ToString()
{
return GetLabel();
}


}
