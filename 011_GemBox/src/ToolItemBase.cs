/// <summary>
/// Base for form items built from a FieldSnapshot. It gives access to the weight and reads the
/// foreground and the width hint directly from the item's store, while setting them goes through
/// the base class.
/// </summary>
internal abstract class ToolItemBase : ShapeElementBase
{
	private protected ToolItemBase(FieldSnapshot snapshot)
		: base(snapshot.__n134d211ec1f5141df25a11ca())
	{
	}

	/// <summary>
	/// Casts the stored object from moa() to FieldSnapshot. Derived types may override this to
	/// supply a different store for the getters below.
	/// </summary>
	private protected virtual FieldSnapshot GetStore()
	{
		return (FieldSnapshot)(object)moa();
	}

	public int GetWeight()
	{
		return mpu();
	}

	public void SetWeight(int value)
	{
		mpv(value);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sealed override PdfString GetForeground()
	{
		return (PdfString)(object)GetStore().awej(mnr);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sealed override void SetForeground(PdfString value)
	{
		base.SetForeground(value);
	}

	/// <summary>
	/// A missing entry gives null rather than zero. A present entry is converted through bqgd.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	internal sealed override int? GetWidthHint()
	{
		return ((PdfInteger)(object)GetStore().awej(mns))?.bqgd();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sealed override void SetWidthHint(int? value)
	{
		base.SetWidthHint(value);
	}
}
