/*
 * Turns each contour into a circular doubly linked ring of LinkedNode objects, appended to the
 * caller's nodes list, and marks turning points of cetd along the ring. A node where cetd starts
 * rising after falling gets LocalMax. A node where it starts falling after rising goes through
 * MarkAndAddSegment into minima. Open paths also tag their ends with OpenStart and OpenEnd.
 */
using System.Collections.Generic;

internal static class OutlineBuilder
{
	/// <summary>
	/// The LocalMin flag keeps a node from entering minima twice.
	/// </summary>
	internal static void MarkAndAddSegment(LinkedNode node, MaskTarget target, bool isOpen, List<Segment3> minima)
	{
		if ((node.Data & SegmentFlags.LocalMin) == 0)
		{
			node.Data |= SegmentFlags.LocalMin;
			Segment3 item = new Segment3(node, target, isOpen);
			minima.Add(item);
		}
	}

	internal static void BuildOutlines(Contours contours, MaskTarget target, bool isOpen, List<Segment3> minima, List<LinkedNode> nodes)
	{
		int num = 0;
		foreach (ElementList2 item in contours)
		{
			num += item.Count;
		}
		nodes.Capacity = nodes.Count + num;
		foreach (ElementList2 item2 in contours)
		{
			LinkedNode first = null;
			LinkedNode last = null;
			LinkedNode next;
			foreach (ContourPoint3 item3 in item2)
			{
				if (first == null)
				{
					first = new LinkedNode(item3, SegmentFlags.None, null);
					nodes.Add(first);
					last = first;
				}
				else if (last.Key != item3)
				{
					next = new LinkedNode(item3, SegmentFlags.None, last);
					nodes.Add(next);
					last.Next = next;
					last = next;
				}
			}
			// Consecutive duplicate points were skipped, so a contour left with one node gets no
			// ring.
			if (last == null || last.Previous == null)
			{
				continue;
			}
			// A closed contour that repeats its start at the end drops that last node from the
			// ring.
			if (!isOpen && last.Key == first.Key)
			{
				last = last.Previous;
			}
			last.Next = first;
			first.Previous = last;
			if (!isOpen && last.Next == last)
			{
				continue;
			}
			bool flag;
			if (isOpen)
			{
				// Flag is true when the first later cetd that differs is not above the start's.
				next = first.Next;
				while (next != first && next.Key.cetd == first.Key.cetd)
				{
					next = next.Next;
				}
				flag = next.Key.cetd <= first.Key.cetd;
				if (flag)
				{
					first.Data = SegmentFlags.OpenStart;
					MarkAndAddSegment(first, target, isOpen: true, minima);
				}
				else
				{
					first.Data = SegmentFlags.OpenStart | SegmentFlags.LocalMax;
				}
			}
			else
			{
				// Closed rings take their direction from the nearest earlier differing cetd. A
				// ring whose cetd never changes is skipped.
				last = first.Previous;
				while (last != first && last.Key.cetd == first.Key.cetd)
				{
					last = last.Previous;
				}
				if (last == first)
				{
					continue;
				}
				flag = last.Key.cetd > first.Key.cetd;
			}
			bool flag2 = flag;
			last = first;
			next = first.Next;
			// Example: a closed ring with cetd 0, 2, 1 starts with flag true. The rise marks the
			// 0-node LocalMax, and the fall adds the 2-node to minima.
			while (next != first)
			{
				if (next.Key.cetd > last.Key.cetd & flag)
				{
					last.Data |= SegmentFlags.LocalMax;
					flag = false;
				}
				else if (next.Key.cetd < last.Key.cetd && !flag)
				{
					flag = true;
					MarkAndAddSegment(last, target, isOpen, minima);
				}
				last = next;
				next = next.Next;
			}
			if (isOpen)
			{
				last.Data |= SegmentFlags.OpenEnd;
				if (flag)
				{
					last.Data |= SegmentFlags.LocalMax;
				}
				else
				{
					MarkAndAddSegment(last, target, isOpen: true, minima);
				}
			}
			else if (flag != flag2)
			{
				// A direction that differs from flag2 at the end of the walk makes the last node
				// the turning point.
				if (flag2)
				{
					MarkAndAddSegment(last, target, isOpen: false, minima);
				}
				else
				{
					last.Data |= SegmentFlags.LocalMax;
				}
			}
		}
	}
}
