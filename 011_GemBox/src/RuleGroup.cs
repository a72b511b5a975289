/*
 * A rule node of kind Group that holds child rule nodes in a NonNullItemCollection. A null
 * children argument leaves the collection unset, and GetChildren creates an empty one on first
 * call, so callers always receive a collection.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

sealed class RuleGroup : RuleNode
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private NonNullItemCollection children;

	public RuleGroup(IRuleMatcher matcher, params RuleNode[] children)
		: this(matcher, (IEnumerable<RuleNode>)children)
	{
	}

	public RuleGroup(IRuleMatcher matcher, IEnumerable<RuleNode> children)
		: base(matcher)
	{
		if (children != null)
			this.children = new NonNullItemCollection(children);
	}

	[SpecialName]
	public override global::NodeKind NodeKind()
	{
		return global::NodeKind.Group;
	}

	public NonNullItemCollection GetChildren()
	{
		if (this.children == null)
			this.children = new NonNullItemCollection();

		return this.children;
	}
}
