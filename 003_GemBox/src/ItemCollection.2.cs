/*
 * Freezes an ItemCollection by copying every item into an array at construction. Later changes to
 * the source do not appear in the snapshot. ToCollection returns the snapshot itself, because it
 * is already an independent copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;

[DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView))]
internal abstract partial class ItemCollection : IEnumerable<mgz>
{
	[DefaultMember("Item")]
	private sealed partial class ItemCollectionSnapshot : ItemCollection
	{
		public ItemCollectionSnapshot(ItemCollection m) : base(m.bdel(), m.bden())
		{
			bdeu = new mgz[m.Count()];
			for (int i = 0; i < bdeu.Length; i++)
			{
				bdeu[i] = m[i];
			}
		}

		public override int Count()
		{
			return bdeu.Length;
		}

		public override mgz GetItem(int m)
		{
			return bdeu[m];
		}

		public override ItemCollection ToCollection() => this;
	}
}
