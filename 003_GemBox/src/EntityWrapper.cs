/*
 * Exposes a PdfArray2 as a collection of EntryData. The static constructor registers a factory
 * that wraps an array in a new instance. Each entry wraps one Value2, and GetAtom reads it back
 * through byrs. Model and Source both return the wrapped array.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class EntityWrapper : CollectionBase<EntryData>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfArray2 owner;

	static EntityWrapper()
	{
		ObjectCollectionBase.RegisterHelper(ControlFactories.shy<EntityWrapper>((PdfArray2 hc) => new EntityWrapper(hc)));
	}

	private EntityWrapper(PdfArray2 owner) : base(null)
	{
		this.owner = owner;
		// Links the array back to this wrapper.
		this.owner.Parent = this;
	}

	internal override ObjectCollectionBase Source
	{
		get
		{
			return this.owner;
		}
	}

	[SpecialName]
	internal override PdfArray2 GetModel()
	{
		return this.owner;
	}

	private protected override EntryData CreateEntry(Value2 parentNode)
	{
		return new EntryData(parentNode);
	}

	private protected override Value2 GetAtom(EntryData contents)
	{
		return contents.byrs;
	}
}
