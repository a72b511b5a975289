internal sealed partial class LookupTable3<T0> : ConverterBase<T0>
{
	/// <summary>
	/// A cached singleton that stays null until the first Instance call fills it.
	/// </summary>
	private static LookupTable3<T0> instance;

	static LookupTable3()
	{
	}

	public static LookupTable3<T0> Instance()
	{
		// The registry's converter is cast to this type, so a converter of any other type throws
		// InvalidCastException. The null check and the assignment are not synchronized, so
		// concurrent first calls may each perform the cast.
		return instance ?? (instance = (LookupTable3<T0>)ConverterRegistry<T0>.Converter);
	}

	public bool TryGetByName(string stringValue, out T0 result)
	{
		return stringToValue.TryGetValue(stringValue, out result);
	}

	public T0 GetValueOrDefault(string stringValue, T0 defaultValue)
	{
		// On a lookup miss, the caller's default replaces whatever TryGetValue left in result.
		if (!TryGetByName(stringValue, out T0 result))
		{
			result = defaultValue;
		}
		return result;
	}

	public override T0 GetValue(string stringValue)
	{
		// Unknown names map to fallbackValue instead of throwing.
		return GetValueOrDefault(stringValue, fallbackValue);
	}

	public bool TryGetName(T0 enumValue, out string result)
	{
		return valueToString.TryGetValue(enumValue, out result);
	}

	public string GetNameOrDefault(T0 enumValue, string defaultStringValue)
	{
		if (!TryGetName(enumValue, out string result))
		{
			result = defaultStringValue;
		}
		return result;
	}

	public override string GetName(T0 enumValue)
	{
		// Values without a name map to fallbackName.
		return GetNameOrDefault(enumValue, fallbackName);
	}
}
