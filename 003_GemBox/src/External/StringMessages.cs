/*
 * Holds shared error text for attempts to change a read-only dictionary.
 */
#pragma warning disable

namespace External
{
	internal static class StringMessages
	{
		public const string CantModifyReadOnlyDictionary = "Can't modify read-only dictionary.";
	}
}
