/*
 * Base for objects that can be locked in place and copied. Freeze lets a subclass freeze its
 * nested fields before the object's own flag is set. Clone makes a shallow copy that always starts
 * unfrozen. It deep-copies the mutable fields only when the source is not frozen; a copy of a
 * frozen object keeps the same nested field objects.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal abstract class FreezableObject : ICloneable2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isFrozen;

	public abstract override bool Equals(object obj);

	public abstract override int GetHashCode();

	protected FreezableObject()
	{
	}

	[SpecialName]
	public bool IsFrozen()
	{
		return isFrozen;
	}

	public void Freeze(object owner)
	{
		// Nested fields are frozen before the flag, so subclasses see an unfrozen object while
		// doing this.
		FreezeMutableFields(owner);
		isFrozen = true;
	}

	protected virtual void FreezeMutableFields(object owner)
	{
	}

	protected static void FreezeField<TValue>(ref TValue value, object owner) where TValue : ICloneable2
	{
		FormatApplier.FreezeValue(ref value, owner);
	}

	public FreezableObject Clone()
	{
		FreezableObject result = (FreezableObject)MemberwiseClone();
		// MemberwiseClone copies the flag, so it is cleared to leave the copy editable.
		result.isFrozen = false;
		if (!isFrozen)
		{
			result.CloneMutableFields();
		}
		return result;
	}

	protected virtual void CloneMutableFields()
	{
	}

	protected static void CloneField<TValue>(ref TValue value) where TValue : ICloneable2
	{
		FormatApplier.CloneValue(ref value);
	}

	object ICloneable2.Clone()
	{
		return Clone();
	}
}
