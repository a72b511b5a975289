/// <summary>
/// Takes the first map key in U+E000–U+F8FF and keeps its high byte, so 0xF041 gives 0xF000. With
/// no such key, the result is 0xF000.
/// </summary>
internal static class PrivateUseExtensions
{
	public static ushort GetPrivateUseMask(this IIntegerMap charMap)
	{
		ushort result = 0;

		foreach (var entry in charMap)
		{
			var code = (ushort)entry.Key;

			if ((code >= 0xE000) && (code <= 0xF8FF))
			{
				result = (ushort)(code & 0xFF00);
				break;
			}
		}

		if (result == 0)
			result = 0xF000;

		return result;
	}
}
