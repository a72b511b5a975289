/*
 * ServiceProvider holds one static factory, set through SetFactory. CreateNamed requires that
 * factory to be set and the value to be non-null, then passes the value to it.
 */
using System;

internal static class ServiceProvider
{
	/// <summary>
	/// This field is shared process-wide and is replaced by each call to SetFactory; a null
	/// instance makes CreateNamed fail again.
	/// </summary>
	private static IFactory factory;

	public static void SetFactory(IFactory instance)
	{
		factory = instance;
	}

	internal static IEncodedValue CreateNamed(string value)
	{
		if (factory == null)
		{
			throw new InvalidOperationException(StringTable.GetLabel(-535684002));
		}
		if (value == null)
		{
			throw new ArgumentNullException(StringTable.GetLabel(-535683992));
		}
		return factory.CreateEncodedValue(value);
	}
}
