/// <summary>
/// Abstract base for values that can be frozen. Freeze runs the OnFreeze hook and then sets the
/// flag, and nothing here clears it again. Once an object is frozen, GetHashCode computes the hash
/// once and caches it until ResetHash, while an unfrozen object recomputes it on every call. Equals
/// always delegates to EqualsCore. FreezeIfNeeded freezes a non-null value, and FreezeOrClone
/// returns Copy2 of a value that is not frozen.
/// </summary>
internal abstract class ValueObject
{
	private int? cachedHash;
	private bool frozen;

	public abstract ValueObject Copy();

	protected abstract bool EqualsCore(object other);

	protected abstract int ComputeHash();

	public abstract override string ToString();

	protected ValueObject()
	{
	}

	public bool IsFrozen()
	{
		return frozen;
	}

	private void SetFrozen(bool value)
	{
		frozen = value;
	}

	public void Freeze()
	{
		OnFreeze();
		SetFrozen(true);
	}

	protected void SetField<T>(ref T field, T value)
	{
		field = value;
	}

	protected static void FreezeIfNeeded<T>(T value) where T : ValueObject
	{
		if (value != null && !value.IsFrozen())
			value.Freeze();
	}

	protected static T FreezeOrClone<T>(T value) where T : EquatableBase<T>
	{
		if (value != null && !value.IsFrozen())
			return value.Copy2();
		return value;
	}

	public sealed override bool Equals(object obj)
	{
		return EqualsCore(obj);
	}

	public sealed override int GetHashCode()
	{
		if (IsFrozen())
		{
			if (!cachedHash.HasValue)
				cachedHash = ComputeHash();
			return cachedHash.Value;
		}
		return ComputeHash();
	}

	protected void ResetHash()
	{
		cachedHash = null;
	}

	protected virtual void OnFreeze()
	{
	}
}
