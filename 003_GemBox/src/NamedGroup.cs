/*
 * Wraps a single expression as a named group, and hands both of its hash sets off to that first
 * member. The name decides whether the group is read-only. It also decides whether Resolve, after
 * base resolution, passes set A together with each set-B element's item set to SetOps.ausu.
 * CreateItem rebuilds the wrapper around a new item from the first member, keeping the same name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class NamedGroup : NodeCollection, IExpression, Element2, IEnumerable<Element2>, IEnumerable {
	[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string name;

	public NamedGroup(IExpression root, string bindingPath)
		: base() {
		// The root must also be an Element2, or this cast throws; it becomes the group's first
		// item.
		this.GetItems().Add((Element2)root);
		this.name = bindingPath;
	}
	/// <summary>
	/// Gets the first member of this group.
	/// </summary>
	public IExpression GetFirstMember() => (IExpression)(object)this[0];

	/// <summary>
	/// Gets the name of this group.
	/// </summary>
	public string GetGroupName() => name;

	[global::System.Runtime.CompilerServices.SpecialName]
	public override bool IsReadOnly() {
		string groupName = GetGroupName();
		// Read-only for exactly two names; one of them also triggers the extra step in Resolve.
		return groupName == StringTable.GetLabel(-535571457) || groupName == StringTable.GetLabel(-535571465);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.HashSet<Element2> GetHashSetA() => GetFirstMember().GetHashSetA();
	[global::System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.HashSet<Element2> GetHashSetB() => GetFirstMember().GetHashSetB();

	public override void Resolve() {
		base.Resolve();

		string groupName = GetGroupName();
		if (groupName == StringTable.GetLabel(-535571457) || groupName == StringTable.GetLabel(-535608342)) {
			foreach (var child in GetHashSetB())
				SetOps.ausu(child.GetItemSet(), GetHashSetA());
		}
	}

	public override Element2 CreateItem() => new NamedGroup((IExpression)(object)GetFirstMember().CreateItem(), this.GetGroupName());
}
