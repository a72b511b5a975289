/// <summary>
/// Forwards calls to one static provider that SetProvider must set first. TryCreate turns any
/// exception, including one from a missing provider, into null.
/// </summary>
internal static class ProviderHub
{
	private static dvr provider;

	public static void SetProvider(dvr value)
	{
		provider = value;
	}

	internal static ValueBase CreateFromBytes(int first, int second, byte[] data)
	{
		return provider.__n9e40a608a72f33f843eb4c57(first, second, data);
	}

	internal static ArrayStorage TryCreate(object source)
	{
		try
		{
			return provider.__n69791d3139854b36881f5b2e(source);
		}
		catch
		{
			return null;
		}
	}
}
