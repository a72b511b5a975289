/*
 * Stores sets of date-time groups as a tree where each level holds one date part (year, then
 * month, day, hour, minute, second) and a node marked complete stands for the whole group ending
 * there. Remove walks or creates the nodes for a group's parts and marks the last one complete.
 * Contains walks the same parts and stops at the first missing or complete node. Enumeration runs
 * depth-first and turns every complete node's path into a DateTimeGroup. Count is cached until
 * Remove changes the tree.
 */
using GemBox.Collections;
using GemBox.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

[DebuggerTypeProxy(typeof(CollectionDebugView))]
internal sealed class DateTimeGroupSet : IEnumerable<DateTimeGroup>
{
	public DateTimeGroupSet()
	{
	}

	/// <summary>
	/// Counts by fully enumerating the tree once, then reuses the cached value until Remove sets
	/// the cache back to null.
	/// </summary>
	public int Count()
	{
		if (this.count == null)
		{
			int num = 0;
			foreach (DateTimeGroup item in this)
			{
				num++;
			}
			this.count = (int?)num;
		}
		return this.count.Value;
	}

	/// <summary>
	/// Creates any missing nodes along the group's date parts. The final node is marked complete,
	/// so afterwards Contains and enumeration report this group.
	/// </summary>
	public void Remove(DateTimeGroup dateTimeGroup)
	{
		DateTimeGroupSet.GroupNode node = this.root;
		foreach (int key in GetDateParts(dateTimeGroup.Level, dateTimeGroup.DateTime))
		{
			DateTimeGroupSet.GroupNode child = node.GetOrAddChild(key);
			// A null child means the current node is already complete, so a broader group already
			// covers this one and nothing changes.
			if (child == null)
			{
				return;
			}
			node = child;
		}
		if (node != this.root)
		{
			// Completing drops the node's children, because finer groups below it are now covered
			// by it. The count cache becomes stale.
			node.Complete();
			this.count = null;
		}
	}

	public bool Contains(DateTime dateTime)
	{
		return this.Contains(DateTimeGroupLevel.Second, dateTime);
	}

	public bool Contains(DateTimeGroup dateTimeGroup)
	{
		return this.Contains(dateTimeGroup.Level, dateTimeGroup.DateTime);
	}

	/// <summary>
	/// Stops at the first part that is either missing (false) or lands on a complete node (true).
	/// For example, if year 2020 is complete, any date in 2020 matches on the first part.
	/// </summary>
	private bool Contains(DateTimeGroupLevel level, DateTime dateTime)
	{
		DateTimeGroupSet.GroupNode node = this.root;
		foreach (int key in GetDateParts(level, dateTime))
		{
			bool? result = node.TryMatch(key, out node);
			if (result != null)
			{
				return result.Value;
			}
		}
		// Every part matched, but no node on the path was complete, so only finer groups exist
		// below this point.
		return false;
	}

	/// <summary>
	/// Always yields the year, then each finer part only while the level passes that part's check.
	/// For instance, a level that passes the Month and Day checks but not Hour yields year, month
	/// and day.
	/// </summary>
	private static IEnumerable<int> GetDateParts(DateTimeGroupLevel level, DateTime dateTime)
	{
		yield return dateTime.Year;
		if (level <= DateTimeGroupLevel.Month)
		{
			yield return dateTime.Month;
			if (level <= DateTimeGroupLevel.Day)
			{
				yield return dateTime.Day;
				if (level <= DateTimeGroupLevel.Hour)
				{
					yield return dateTime.Hour;
					if (level <= DateTimeGroupLevel.Minute)
					{
						yield return dateTime.Minute;
						if (level <= DateTimeGroupLevel.Second)
						{
							yield return dateTime.Second;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Path is a single shared list. Each child is appended before recursing and removed
	/// afterwards, so the list always runs from a year node down to the current node.
	/// </summary>
	private static IEnumerable<DateTimeGroup> EnumerateGroups(IList<DateTimeGroupSet.GroupNode> path)
	{
		DateTimeGroupSet.GroupNode node = path[path.Count - 1];
		// A complete node yields exactly one group and is not descended into.
		if (node.IsComplete())
		{
			yield return DateTimeGroupSet.CreateGroup(path);
			yield break;
		}
		foreach (DateTimeGroupSet.GroupNode child in node.GetChildren())
		{
			path.Add(child);
			foreach (DateTimeGroup dateTimeGroup in DateTimeGroupSet.EnumerateGroups(path))
			{
				yield return dateTimeGroup;
			}
			path.RemoveAt(path.Count - 1);
		}
	}

	/// <summary>
	/// Path length 1 to 6 selects the DateTimeGroup constructor taking that many parts. The root is
	/// never on the path.
	/// </summary>
	private static DateTimeGroup CreateGroup(IList<DateTimeGroupSet.GroupNode> path)
	{
		switch (path.Count)
		{
		case 1:
			return new DateTimeGroup(path[0].GetValue());
		case 2:
			return new DateTimeGroup(path[0].GetValue(), path[1].GetValue());
		case 3:
			return new DateTimeGroup(path[0].GetValue(), path[1].GetValue(), path[2].GetValue());
		case 4:
			return new DateTimeGroup(path[0].GetValue(), path[1].GetValue(), path[2].GetValue(), path[3].GetValue());
		case 5:
			return new DateTimeGroup(path[0].GetValue(), path[1].GetValue(), path[2].GetValue(), path[3].GetValue(), path[4].GetValue());
		case 6:
			return new DateTimeGroup(path[0].GetValue(), path[1].GetValue(), path[2].GetValue(), path[3].GetValue(), path[4].GetValue(), path[5].GetValue());
		default:
			throw new NotSupportedException();
		}
	}

	public IEnumerator<DateTimeGroup> GetEnumerator()
	{
		List<DateTimeGroupSet.GroupNode> path = new List<DateTimeGroupSet.GroupNode>();
		// Starts from the root's children, so the root's placeholder value 0 never becomes a date
		// part.
		foreach (DateTimeGroupSet.GroupNode child in this.root.GetChildren())
		{
			path.Add(child);
			foreach (DateTimeGroup dateTimeGroup in DateTimeGroupSet.EnumerateGroups(path))
			{
				yield return dateTimeGroup;
			}
			path.RemoveAt(path.Count - 1);
		}
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int? count;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DateTimeGroupSet.GroupNode root = new DateTimeGroupSet.GroupNode(0);

	private sealed class GroupNode
	{
		public GroupNode(int value)
		{
			this.SetValue(value);
		}

		public int GetValue()
		{
			return this.value;
		}

		private void SetValue(int value)
		{
			this.value = value;
		}

		public bool IsComplete()
		{
			return this.isComplete;
		}

		private void SetComplete(bool value)
		{
			this.isComplete = value;
		}

		public IList<DateTimeGroupSet.GroupNode> GetChildren()
		{
			// Returns a shared empty array instead of null, so callers can iterate without
			// checking.
			return this.children ?? DateTimeGroupSet.GroupNode.EmptyChildren;
		}

		public void Complete()
		{
			this.SetComplete(true);
			this.children = null;
		}

		/// <summary>
		/// Returns null without adding anything when this node is complete. Otherwise it returns
		/// the existing child for the value, or a newly added one.
		/// </summary>
		public DateTimeGroupSet.GroupNode GetOrAddChild(int value)
		{
			DateTimeGroupSet.GroupNode child = null;
			if (!this.IsComplete())
			{
				if (this.children == null)
				{
					this.children = new KeyedItemCollection3<int, DateTimeGroupSet.GroupNode>(node => node.GetValue())
					{
						(child = new DateTimeGroupSet.GroupNode(value))
					};
				}
				else if (!this.children.TryGetItem(value, out child))
				{
					this.children.Add(child = new DateTimeGroupSet.GroupNode(value));
				}
			}
			return child;
		}

		/// <summary>
		/// Tri-state result: false means there is no child, true means the child is complete, and
		/// null means the caller should continue into the child.
		/// </summary>
		public bool? TryMatch(int value, out DateTimeGroupSet.GroupNode child)
		{
			child = this.FindChild(value);
			if (child == null)
			{
				return new bool?(false);
			}
			if (!child.IsComplete())
			{
				return default(bool?);
			}
			return new bool?(true);
		}

		private DateTimeGroupSet.GroupNode FindChild(int value)
		{
			DateTimeGroupSet.GroupNode result;
			if (this.children == null || !this.children.TryGetItem(value, out result))
			{
				return null;
			}
			return result;
		}

		public override string ToString()
		{
			return this.GetValue().ToString(CultureInfo.InvariantCulture);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private KeyedItemCollection3<int, DateTimeGroupSet.GroupNode> children;

		private int value;

		private bool isComplete;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly IList<DateTimeGroupSet.GroupNode> EmptyChildren = Array.Empty<DateTimeGroupSet.GroupNode>();
	}
}
