/*
 * Contract for a tree node that enumerates CopyResult items and exposes indexed children and a
 * parent link.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal interface CopyResult : IEnumerable<CopyResult>, IEnumerable
{
	HashSet<CopyResult> GetChildSet();
	bool IsLeaf();
	int GetChildCount();
	/// <summary>
	/// IndexerName makes this indexer appear as a property named Child to other .NET languages.
	/// </summary>
	[IndexerName("Child")]
	CopyResult this[int index] { get; set; }
	void ClearChildren();
	CopyResult GetParent();
}
