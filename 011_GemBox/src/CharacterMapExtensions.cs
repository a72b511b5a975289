/// <summary>
/// Returns the high byte of the first key, in enumeration order, that lies in U+E000–U+F8FF, so
/// 0xF041 gives 0xF000. If no key qualifies, it returns 0xF000.
/// </summary>
internal static class CharacterMapExtensions {
	public static ushort GetPrivateUseMask(this CharacterMap2 map) {
		ushort mask = 0;
		foreach (System.Collections.Generic.KeyValuePair<int, int> entry in map) {
			ushort code = (ushort) entry.Key;
			if (code >= 0xE000 && code <= 0xF8FF) {
				mask = (ushort) (code & 0xFF00);
				break;
			}
		}
		if (mask == 0) {
			mask = 0xF000;
		}
		return mask;
	}
}
