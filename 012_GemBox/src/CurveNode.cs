using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable enable

internal abstract class CurveNode {
    public bool HasChildren;
    public int ChildIndex;
    public int Depth;
    public int Level;
    public IntPoint Payload;
    public int ResolutionLevel;
    public int NodeIndex;
    public int SubbandWidth;
    public int SubbandHeight;
    public int X;
    public int Y;
    public int Width;
    public int Height;
    public int Stage;
    public int Marker;
    public abstract CurveNode GetNext();
    public abstract CurveNode GetPrevious();
    public abstract CurveNode GetEast();
    public abstract CurveNode GetSouth();
    public abstract CurveNode GetSouthEast();
    public abstract BoundsBase GetLowFilter();
    public abstract BoundsBase GetHighFilter();
    protected internal abstract CurveNode CreateChild(BoundsBase lowFilter, BoundsBase highFilter);
 public CurveNode() {
 }
 public CurveNode(int width, int height, int subbandWidth, int subbandHeight, int levels, BoundsBase[] lowFilters, BoundsBase[] highFilters) {
  Width = width;
  Height = height;
  SubbandWidth = subbandWidth;
  SubbandHeight = subbandHeight;

  Level = levels;
  int i, lowIndex, highIndex;
  CurveNode node = this;
  for (i = 0; i < levels; i++) {
   // Levels beyond the end of a filter array reuse its last filter; with two filters, Level 5 uses
   // index 1.
   lowIndex = node.Level <= lowFilters.Length ? node.Level - 1 : lowFilters.Length - 1;
   highIndex = node.Level <= highFilters.Length ? node.Level - 1 : highFilters.Length - 1;

   node = node.CreateChild(lowFilters[lowIndex], highFilters[highIndex]);
  }
 }

 /// <summary>
 /// A node at depth 0 has no following leaf. GetNext is followed until Level changes, then the east
 /// node is taken and GetPrevious is followed down to a leaf.
 /// </summary>
 public virtual CurveNode? FindNextLeaf() {
  if (Depth == 0) {
   return null;
  }
  CurveNode node = this;
  do {
   node = node.GetNext();
   if (node == null) {
    return null;
   }
  } while (node.Level == Level);
  node = node.GetEast();
  for (; node.HasChildren; node = node.GetPrevious()) {
  }
  return node;
 }

 /// <summary>
 /// GetPrevious, GetEast, GetSouth and GetSouthEast must already return distinct nodes; this only
 /// fills in their layout.
 /// </summary>
 protected internal virtual void Subdivide() {
  CurveNode first = GetPrevious();
  CurveNode east = GetEast();
  CurveNode south = GetSouth();
  CurveNode southEast = GetSouthEast();
  first.Depth = Depth + 1;
  // Additions bind tighter than shifts, so this is (SubbandWidth + 1) >> 1. The first quadrant
  // takes the rounded-up half: SubbandWidth 0 and Width 5 give first.Width 3 and east.Width 2, and
  // SubbandWidth 3 and Width 10 give 5 and 5.
  first.SubbandWidth = SubbandWidth + 1 >> 1;
  first.SubbandHeight = SubbandHeight + 1 >> 1;
  first.X = X;
  first.Y = Y;
  first.Width = (SubbandWidth + Width + 1 >> 1) - first.SubbandWidth;
  first.Height = (SubbandHeight + Height + 1 >> 1) - first.SubbandHeight;
  // Only the first child of a first child drops one level; every other child keeps this node's
  // Level.
  first.Level = ChildIndex == 0 ? Level - 1 : Level;
  first.ResolutionLevel = ResolutionLevel;
  // Children of node n get indices 4n to 4n + 3, in the order first, east, south, southEast.
  first.NodeIndex = NodeIndex << 2;
  east.ChildIndex = 1;
  east.Depth = first.Depth;
  east.SubbandWidth = SubbandWidth >> 1;
  east.SubbandHeight = first.SubbandHeight;
  east.X = X + first.Width;
  east.Y = Y;
  east.Width = (SubbandWidth + Width >> 1) - east.SubbandWidth;
  east.Height = first.Height;
  east.Level = Level;
  east.ResolutionLevel = ResolutionLevel + 1;
  east.NodeIndex = (NodeIndex << 2) + 1;
  south.ChildIndex = 2;
  south.Depth = first.Depth;
  south.SubbandWidth = first.SubbandWidth;
  south.SubbandHeight = SubbandHeight >> 1;
  south.X = X;
  south.Y = Y + first.Height;
  south.Width = first.Width;
  south.Height = (SubbandHeight + Height >> 1) - south.SubbandHeight;
  south.Level = Level;
  south.ResolutionLevel = ResolutionLevel + 1;
  south.NodeIndex = (NodeIndex << 2) + 2;
  southEast.ChildIndex = 3;
  southEast.Depth = first.Depth;
  southEast.SubbandWidth = east.SubbandWidth;
  southEast.SubbandHeight = south.SubbandHeight;
  southEast.X = east.X;
  southEast.Y = south.Y;
  southEast.Width = east.Width;
  southEast.Height = south.Height;
  southEast.Level = Level;
  southEast.ResolutionLevel = ResolutionLevel + 2;
  southEast.NodeIndex = (NodeIndex << 2) + 3;
 }

 /// <summary>
 /// Only valid on leaves. Returns null when GetNext is null or leaves this Level; a run of index-3
 /// nodes is climbed first and the result is followed down through GetPrevious.
 /// </summary>
 public virtual CurveNode? FindAdjacentNode() {
  if (HasChildren) {
   throw new ArgumentException();
  }
  CurveNode node;
  int index = ChildIndex;
  switch (index) {
  case 0:
   node = GetNext();
   if (node == null || node.Level != Level) {
    return null;
   }
   return node.GetEast();
  case 1:
   return GetNext().GetSouth();
  case 2:
   return GetNext().GetSouthEast();
  case 3:
   node = this;
   for (; node.ChildIndex == 3; node = node.GetNext()) {
   }
   switch (node.ChildIndex) {
   case 0:
    node = node.GetNext();
    if (node == null || node.Level != Level) {
     return null;
    }
    node = node.GetEast();
    break;
   case 1:
    node = node.GetNext().GetSouth();
    break;
   case 2:
    node = node.GetNext().GetSouthEast();
    break;
   default:
    throw new InvalidOperationException(StringResources.GetString(1104392110));
   }
   for (; node.HasChildren; node = node.GetPrevious()) {
   }
   return node;
  default:
   throw new InvalidOperationException(StringResources.GetString(1104392110));
  }
 }

 /// <summary>
 /// Level must lie in 0..Level. Index 1 to 3 picks a quadrant; any other index returns the node at
 /// that level itself.
 /// </summary>
 public virtual CurveNode FindNodeByLevel(int level, int index) {
  CurveNode node = this;
  if (level > node.Level || level < 0) {
   throw new ArgumentException(StringResources.GetString(1104392181));
  }
  if (level == node.Level && index == node.NodeIndex) {
   return node;
  }
  if (node.NodeIndex != 0) {
   node = node.GetNext();
  }
  while (node.Level > level) {
   node = node.GetPrevious();
  }
  for (; node.Level < level; node = node.GetNext()) {
  }
  switch (index) {
  case 1:
   return node.GetEast();
  case 2:
   return node.GetSouth();
  case 3:
   return node.GetSouthEast();
  default:
   return node;
  }
 }

 /// <summary>
 /// Points on the southEast split lines belong to the east or south side; points outside this
 /// node's bounds throw.
 /// </summary>
 public virtual CurveNode FindLeafAtPoint(int x, int y) {
  if (x < X || y < Y || x >= X + Width || y >= Y + Height) {
   throw new ArgumentException();
  }
  CurveNode node = this;
  while (node.HasChildren) {
   CurveNode southEast = node.GetSouthEast();
   if (x < southEast.X) {
    if (y < southEast.Y) {
     node = node.GetPrevious();
    } else {
     node = node.GetSouth();
    }
   } else if (y < southEast.Y) {
    node = node.GetEast();
   } else {
    node = node.GetSouthEast();
   }
  }
  return node;
 }

 public override string ToString() {
  return StringResources.GetString(1104391967) + Width.ToString() + StringResources.GetString(1104289816) + Height.ToString() + StringResources.GetString(1104391942) + X.ToString() + StringResources.GetString(1104290018) + Y.ToString() + StringResources.GetString(1104391946) + SubbandWidth.ToString() + StringResources.GetString(1104391993) + SubbandHeight.ToString() + StringResources.GetString(1104290037) + NodeIndex.ToString() + StringResources.GetString(1104391980) + ChildIndex.ToString() + StringResources.GetString(1104392029) + HasChildren.ToString() + StringResources.GetString(1104392000) + Depth.ToString() + StringResources.GetString(1104392054) + Level.ToString() + StringResources.GetString(1104392039) + Stage.ToString() + StringResources.GetString(1104391318) + Marker.ToString() + StringResources.GetString(1104391297) + Payload?.ToString();
 }
}
