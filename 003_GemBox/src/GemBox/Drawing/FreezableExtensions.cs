/*
 * Freezes a Freezable in place when possible and returns it; null, frozen or unfreezable instances
 * come back unchanged.
 */
using System.Windows;
using System.Windows.Media;

namespace GemBox.Drawing
{
	internal static class FreezableExtensions
	{
		public static TFreezable AsFrozen<TFreezable>(this TFreezable freezable)
			where TFreezable : Freezable
		{
			if (freezable is null || freezable.IsFrozen)
				return freezable;

			if (freezable.CanFreeze)
				freezable.Freeze();

			return freezable;
		}
	}
}
