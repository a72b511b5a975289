/*
 * Mutable node with all-public fields; Parent and Next link nodes together, and Metrics starts as
 * a PointList3 created with 0.
 */
using System;
using System.Collections.Generic;

internal sealed class LayoutNode
{
    public int Index;
    public LayoutNode Parent;
    public Brush3 Start;
    public Brush3 End;
    public ObjectSource Font;
    public TreeNode2 Style;
    public Brush5 Brush;
    public PointList3 Metrics = new PointList3(0);
    public bool IsMarked;
    public List<int> Offsets;
    public LayoutNode Next;
}
