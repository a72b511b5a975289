/*
 * Forms a tree of layout nodes, each with a parent link and a list of children. Depth is never
 * stored: it is recounted on each call by walking the parent links up to the root. Enumeration
 * runs over a snapshot of the children. ToString prints an indented summary of the tree only when
 * called on the root, and FormatTree recurses into the deeper levels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

#pragma warning disable 0436

internal abstract class LayoutNodeBase : IEnumerable
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal LayoutNodeBase parentNode;
  internal abstract LayoutNodeBase CreateChild(ElementList2 elements);
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal List<LayoutNodeBase> children = 
  new List<LayoutNodeBase>();
  public LayoutNodeBase(LayoutNodeBase parentNode = null)
  {
    this.parentNode = parentNode;
  }

  /// <summary>
  /// The enumerator copies the child list, so adding or removing children during a foreach does not
  /// disturb the loop.
  /// </summary>
  public IEnumerator GetEnumerator()
  {
    return new LayoutNodeBase.ChildEnumerator(this.children);
  }

  public bool HasEvenDepth()
  {
    return this.IsEvenDepth();
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  int ComputeDepth()
  {
    int depth = 0;
    for(LayoutNodeBase node = this.parentNode; 
    node != null; 
    node = node.parentNode)
    {
      depth++;
    }
    return depth;
  }

  public int GetDepth()
  {
    return this.ComputeDepth();
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  bool IsEvenDepth()
  {
    int depth = this.ComputeDepth();
    return depth != 0&&(depth&1) == 0;
  }

  public int GetChildCount()
  {
    return this.children.Count;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void ClearChildren()
  {
    this.children.Clear();
  }

  /// <summary>
  /// Indents by two spaces per level and alternates bracket style: even levels print in angle
  /// brackets and odd levels in square ones. The index printed is the node's position in its
  /// parent's list. Children that have no children of their own are not printed.
  /// </summary>
  internal string FormatTree
  (int index, int level)
  {
    string result = string.Empty;
    string indent = string.Empty;
    string suffix = "Children";
    if(this.children.Count == 1)
    {
      suffix = string.Empty;
    }
    indent = indent.PadLeft(level*2);
    if((level&1) == 0)
    {
      result += string.Format("{0}{1}->"+
      "<{2} Child{3}>"+
      Environment.NewLine, indent, 
      index, this.children.Count, 
      suffix);
    }
    else
    {
      result += string.Format("{0}{1}->"+
      "[{2} Child{3}]"+
      Environment.NewLine, indent, 
      index, this.children.Count, 
      suffix);
    }
    for(int i = 0; 
    i < this.GetChildCount(); 
    i++)
    {
      if(this.children[i].GetChildCount() > 
      0)
      {
        result += this.children[i].FormatTree
        (i, level+1);
      }
    }
    return result;
  }

  public override string ToString()
  {
    // A non-root node returns an empty string, so only the root produces the dump.
    if(this.GetDepth() > 0)
    {
      return string.Empty;
    }
    string suffix = "Children";
    if(this.children.Count == 1)
    {
      suffix = string.Empty;
    }
    string result = 
    string.Format("[{0} Child{1}]"+
    Environment.NewLine, 
    this.children.Count, suffix);
    // Top-level children start at level 1, so they print in square brackets and their children in
    // angle brackets.
    for(int i = 0; 
    i < this.GetChildCount(); 
    i++)
    {
      if(this.children[i].GetChildCount() > 
      0)
      {
        result += this.children[i].FormatTree
        (i, 1);
      }
    }
    return result+"****Dump Complete"+
    "****";
  }

  sealed class ChildEnumerator : IEnumerator
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly List<LayoutNodeBase> items;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    int position = -1;
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ChildEnumerator(List<LayoutNodeBase> items)
    {
      this.items = 
      new List<LayoutNodeBase>(items);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool MoveNext()
    {
      this.position++;
      return this.position < 
      this.items.Count;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Reset()
    {
      this.position = -1;
    }

    public object Current
    {
      get
      {
        // Throws both before the first MoveNext and after MoveNext has returned false.
        if(this.position < 0||
        this.position >= 
        this.items.Count)
        {
          throw new 
          InvalidOperationException();
        }
        return this.items[this.position];
      }
    }
  }
}
