/*
 * Computes one integer rectangle around a list of bounded items by tracking the smallest and
 * largest anhq and anhr values across them.
 */
using System.Collections.Generic;
using GemBox.Pdf;

/// <summary>Provides extension methods for <see cref="IReadOnlyList{T}"/>.</summary>
internal static class BoundsExtensions2
{
	public static IntRect GetBounds(this IReadOnlyList<BoundedItem> items)
	{
		int num = int.MaxValue;
		int num2 = int.MinValue;
		int num3 = int.MaxValue;
		int num4 = int.MinValue;
		foreach (BoundedItem item in items)
		{
			num = ((num <= item.anhq()) ? num : item.anhq());
			num2 = ((num2 >= item.anhq()) ? num2 : item.anhq());
			num3 = ((num3 <= item.anhr()) ? num3 : item.anhr());
			num4 = ((num4 >= item.anhr()) ? num4 : item.anhr());
		}

		// Passes the anhq minimum, anhr minimum, anhq maximum and anhr maximum, in that order. An
		// empty list leaves the sentinels in place: MaxValue for both minimums and MinValue for
		// both maximums.
		return IntRect.Create(num, num3, num2, num4);
	}
}
