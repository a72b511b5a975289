/*
 * Caches a value taken from a source that carries a sync counter. The value is reread only when
 * the source's ParentSyncIndex has moved past the index seen last. Writes go to both the cache and
 * the source. GetValueOrCreate asks the source to create data when the current value is null, then
 * stores the result.
 */
using System;

internal class SyncedDataCache<T0, T1> : IValueBox<T1> where T0 : ISyncedData<T1> {
	private readonly T0 source;

	private T1 value;

	/// <summary>
	/// Starting at -1 makes the first read load from the source whenever its index is 0 or more.
	/// </summary>
	private int syncIndex = -1;

	public SyncedDataCache(T0 source)
	{
		this.source = source;
	}

	protected T0 GetSource()
	{
		return source;
	}

	protected T1 RefreshValue()
	{
		int parentSyncIndex;
		T0 val = source;
		parentSyncIndex = val.ParentSyncIndex;
		if (syncIndex < parentSyncIndex)
		{
			val = source;
			value = val.GetData();
			syncIndex = parentSyncIndex;
		}
		return value;
	}

	protected void StoreValue(T1 newValue)
	{
		value = newValue;
		T0 val = source;
		val.SetData(value);
		val = source;
		// The index is read after SetData, so whatever index SetData leaves behind counts as
		// already seen and does not force a reread.
		syncIndex = val.ParentSyncIndex;
	}

	public T1 GetValue()
	{
		return this.RefreshValue();
	}

	public void SetValue(T1 newValue)
	{
		this.StoreValue(newValue);
	}

	public TValue GetConverted<TValue>(Converter<T1, TValue> converter, bool create)
	{
		ArgumentGuard.ThrowIfNull(converter, StringTable.GetLabel(-535511974));
		return converter(create ? this.GetValueOrCreate() : this.GetValue());
	}

	public void SetValue(Action<T1> action)
	{
		ArgumentGuard.ThrowIfNull(action, StringTable.GetLabel(-535511991));
		action(this.GetValueOrCreate());
	}

	public T1 GetValueOrCreate()
	{
		return this.CreateValue();
	}

	protected virtual T1 CreateValue()
	{
		T1 val = this.RefreshValue();
		if (val == null)
		{
			T0 src = source;
			val = src.CreateData();
			this.StoreValue(val);
		}
		return val;
	}
}
