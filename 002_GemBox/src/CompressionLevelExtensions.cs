using System.IO.Compression;

internal static class CompressionLevelExtensions
{
	public static CompressionLevel ToCompressionLevel(this CompressionLevel2 level) => ToCompressionLevel((int)level);

	public static CompressionLevel ToCompressionLevel(this fkm level) => ToCompressionLevel((int)level);

	/// <summary>
	/// 0 gives no compression, 9 the smallest size, 1 to 4 fastest, and everything else optimal,
	/// including negative numbers, which are also treated as fastest.
	/// </summary>
	private static CompressionLevel ToCompressionLevel(this int level)
	{
		switch (level)
		{
			case  0: return CompressionLevel.NoCompression;
			case  9: return CompressionLevel.SmallestSize;
			default: return level <= 4 ? CompressionLevel.Fastest : CompressionLevel.Optimal;
		}
	}
}
