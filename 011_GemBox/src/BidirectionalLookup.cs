internal sealed partial class BidirectionalLookup<T> : ValueConverter<T>
{
	/// <summary>
	/// Caches ValueSerializerBase&lt;T&gt;.Default in s_instance on first call. The cast throws
	/// InvalidCastException if that default is not a BidirectionalLookup&lt;T&gt;.
	/// </summary>
	public static BidirectionalLookup<T> GetInstance()
	{
		return s_instance ?? (s_instance = (BidirectionalLookup<T>)ValueSerializerBase<T>.Default);
	}

	public bool TryGetEntry(string key, out T value)
	{
		return keyToValue.TryGetValue(key, out value);
	}

	public T GetValueOrDefault(string key, T defaultValue)
	{
		T value;
		if (!TryGetEntry(key, out value))
		{
			value = defaultValue;
		}

		return value;
	}

	/// <summary>
	/// A missing key yields fallbackValue instead of throwing. Use TryGetEntry to tell a missing
	/// key from one that maps to that same value.
	/// </summary>
	public override T GetValue(string key)
	{
		return GetValueOrDefault(key, fallbackValue);
	}

	public bool TryGetKey(T value, out string key)
	{
		return valueToKey.TryGetValue(value, out key);
	}

	public string GetKeyOrDefault(T value, string defaultKey)
	{
		string key;
		if (!TryGetKey(value, out key))
		{
			key = defaultKey;
		}

		return key;
	}

	/// <summary>
	/// Reverse lookup through valueToKey; an unmapped value yields fallbackKey.
	/// </summary>
	public override string GetKey(T value)
	{
		return GetKeyOrDefault(value, fallbackKey);
	}
}
