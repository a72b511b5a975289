/*
 * Walks a NodeChain from Head along Next links and counts the current position in index, which
 * NodeChain uses to map nodes to indexes. The enumerator copies the chain's Version when it is
 * created. MoveNext and Reset throw if the chain has changed since then.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;

partial class NodeChain
{
	public struct NodeEnumerator : IEnumerator<Node2>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly NodeChain chain;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int version;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int index;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Node2 current;

		internal NodeEnumerator(NodeChain enumerated)
		{
			chain = enumerated;
			version = enumerated.Version;
			index = -1;
			current = null;
		}

		internal int CurrentIndex()
		{
			return index;
		}

		public Node2 Current
        {
			get { return current; }
		}

		public bool MoveNext()
		{
			if (version != chain.Version)
				throw new InvalidOperationException(StringTable.GetLabel(-535458515));
			// A null current with index -1 means enumeration has not started, so it begins at
			// Head. A null current after that means the end was passed, and the call keeps
			// returning false.
			if (current == null)
			{
				if (index == -1)
					current = chain.Head;
				else
					return false;
			}
			else
				current = current.Next;
			// The index still advances when the step goes past the last node. After the end, index
			// therefore equals the count, which the non-generic Current checks.
			index++;
			return current != null;
		}

		public void Dispose()
		{
		}

		object IEnumerator.Current
        {
			get
			{
				// This throws before the first MoveNext or after the end, while the generic
				// Current just returns null. Reading chain.Count may walk the whole chain if the
				// count is not cached yet.
				if (index == -1 || index == chain.Count)
					throw new InvalidOperationException(StringTable.GetLabel(-535458463));
				return Current;
			}
		}

		void IEnumerator.Reset()
		{
			if (version != chain.Version)
				throw new InvalidOperationException(StringTable.GetLabel(-535458515));
			index = -1;
			current = null;
		}
	}
}
