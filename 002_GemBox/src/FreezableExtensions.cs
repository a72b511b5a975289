using System.Windows;

/// <summary>Provides extension methods for the WPF library types.</summary>
internal static class FreezableExtensions
{
	/// <summary>
	/// Makes the instance a read-only.
	/// </summary>
	/// <param name="freezable">The instance to make read-only.</param>
	/// <returns>The read-only version of the current object.</returns>
	public static TFreezable FreezeIfPossible<TFreezable>(this TFreezable freezable) where TFreezable: Freezable
	{
		// Null and already frozen instances pass through unchanged.
		if (freezable is null || freezable.IsFrozen)
		{
			return freezable;
		}

		// Objects that cannot be frozen are returned still mutable, without throwing.
		if (freezable.CanFreeze)
		{
			freezable.Freeze();
		}

		return freezable;
	}
}
