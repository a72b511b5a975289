/*
 * Base for nodes that record an owner when constructed; the copy constructor gives the new node
 * the same owner as its source.
 */
#define CODE_ANALYSIS
using System.Diagnostics.CodeAnalysis;

internal abstract class ChildNodeBase : NodeBase
{
	[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "There are no unintended consequences.")]
	protected ChildNodeBase(NodeOwner owner)
	{
		this.SetOwner(owner);
	}

	[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "There are no unintended consequences.")]
	protected ChildNodeBase(ChildNodeBase other)
	{
		this.SetOwner(other.GetOwner());
		// The source's observer, if there is one, is told about the copy before any derived
		// constructor body runs.
		if (other.CloneObserver != null)
		{
			other.CloneObserver.OnCloned(this);
		}
	}
}
