using System;
using System.Collections.Generic;

/// <summary>
/// A tree node that can be split at an index into left and right parts or narrowed to a range or
/// leaf.
/// </summary>
internal interface IShapeNode : Border2
{
	void Split(int index, out IShapeNode left, out IShapeNode right);
	IShapeNode GetAt(int index);
	IShapeNode GetRange(int index, int count);
	IShapeNode GetLeaf(int position);
}
