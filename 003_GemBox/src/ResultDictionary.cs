/*
 * Dictionary whose values wrap a result with an optional BitmapFilter; AddResult stores a null
 * filter, and a duplicate key throws as Dictionary.Add does.
 */
using System.Collections.Generic;

internal sealed class ResultDictionary<TKey, TValue> : Dictionary<TKey, TypedValueRef<TValue>>
{
	public ResultDictionary()
	{
	}

	public void AddResult(TKey key, TValue value)
	{
		Add(key, new TypedValueRef<TValue>(value, null));
	}

	public void AddResultWithOptions(TKey key, TValue value, BitmapFilter filter)
	{
		Add(key, new TypedValueRef<TValue>(value, filter));
	}
}
