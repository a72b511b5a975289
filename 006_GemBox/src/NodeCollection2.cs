/*
 * Keeps an ordered list of compiled nodes and presents them as one flattened object sequence, with
 * helpers that read only the first node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class NodeCollection2 : CompiledNode, IEnumerable<object> {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly IList<CompiledNode> items = new List<CompiledNode>();

	public IList<CompiledNode> GetItems() => items;

	/// <summary>
	/// Nodes a and b holding values (1, 2) and (3) yield 1, 2, 3 in that order.
	/// </summary>
	public IEnumerator<object> GetEnumerator() {
		foreach (CompiledNode item in GetItems())
			foreach (object value in item)
				yield return value;
	}

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

	/// <summary>
	/// Zero nodes give a new ObjectMatrix, one node delegates to that node, and two or more throw
	/// ArgumentException.
	/// </summary>
	public Grid GetGrid() {
		if (GetItems().Count == 0)
			return new ObjectMatrix();

		if (GetItems().Count == 1)
			return GetItems()[0].__ne20b26a9638b80dafcee40ac();

		throw new ArgumentException(ResourceStrings.GetString(-1865303434));
	}

	public object FirstItem() {
		if (GetItems().Count <= 0)
			return null;

		return GetItems()[0].__n6125dbf2bf6ea2d489187caf();
	}
}
