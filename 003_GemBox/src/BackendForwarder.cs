/*
 * Forwards calls to one shared static backend, which SetBackend must store before either
 * forwarding method runs.
 */
using System;

internal static class BackendForwarder
{
	private static IPaletteSource backend;

	public static void SetBackend(IPaletteSource source)
	{
		backend = source;
	}

	internal static IFactory3 SendFrame(int first, int second, byte[] data)
	{
		return backend.__nd79c98f557ae4eb790591791(first, second, data);
	}

	internal static IBitSet TryResolve(object value)
	{
		try
		{
			return backend.__n8e106d845ad0214436835540(value);
		}
		catch (Exception)
		{
			// Any exception from the backend call, including one from an unset backend, becomes a
			// null result instead of propagating.
			return null;
		}
	}
}
