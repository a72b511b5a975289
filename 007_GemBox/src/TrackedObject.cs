/*
 * Base for objects shared through the Freezable contract. SetValue runs the OnSetValue hook and
 * then sets the flag that IsModified and Freezable.IsFrozen report. Clone returns a memberwise
 * copy with that flag cleared. Subclasses must supply value equality and use Attach and ReleaseRef
 * to pass their own Freezable fields to FreezableExtensions.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal abstract class TrackedObject : Freezable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool _isFrozen;

	public abstract override bool Equals(object obj);
	public abstract override int GetHashCode();

	[SpecialName]
	public bool IsModified() => this._isFrozen;

	public void SetValue(object owner)
	{
		this.OnSetValue(owner);
		// The flag is set after the hook, so OnSetValue still sees IsModified as false.
		this._isFrozen = true;
	}

	protected virtual void OnSetValue(object owner)
	{
	}

	protected static void Attach<TValue>(ref TValue propertyValue, object owner) where TValue : Freezable
	{
		FreezableExtensions.ResolveOwnership(ref propertyValue, owner);
	}

	public TrackedObject Clone()
	{
		TrackedObject clone = (TrackedObject)this.MemberwiseClone();
		clone._isFrozen = false;
		// OnCloned runs only when the source was not flagged; a copy of a flagged object gets the
		// memberwise copy alone.
		if (!this._isFrozen)
		{
			clone.OnCloned();
		}

		return clone;
	}

	protected virtual void OnCloned()
	{
	}

	protected static void ReleaseRef<TValue>(ref TValue propertyValue) where TValue : Freezable
	{
		FreezableExtensions.CloneIfFrozen(ref propertyValue);
	}

	bool Freezable.IsFrozen() => this.IsModified();

	void Freezable.Unfreeze(object owner) => this.SetValue(owner);

	object Freezable.Clone() => this.Clone();
}
