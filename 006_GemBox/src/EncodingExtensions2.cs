/// <summary>
/// Picks a text encoding for a cmap version: big-endian UTF-16 for the two Unicode versions and
/// UTF-8 for every other value.
/// </summary>
internal static class EncodingExtensions2 {
	public static System.Text.Encoding GetEncoding(this CmapEncodingVersion version) {
		if (version == CmapEncodingVersion.Unicode11 || version == CmapEncodingVersion.Unicode2) {
			return System.Text.Encoding.BigEndianUnicode;
		}
		return System.Text.Encoding.UTF8;
	}
}
