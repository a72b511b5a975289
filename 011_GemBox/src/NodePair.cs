/*
 * Pairs a primary list node with an optional secondary one and a flag.
 */
using System;

internal sealed class NodePair
{
  public ListNode Primary;

  public ListNode Secondary;

  public Boolean IsActive;

  public NodePair(ListNode primary)
  {
    Primary = primary;
    Secondary = null;
    IsActive = true;
  }
}
