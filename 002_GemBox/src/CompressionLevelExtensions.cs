/*
 * Maps numeric compression levels from CompressionLevel2 and fkm onto the System.IO.Compression
 * levels by their integer value.
 */
using System.IO.Compression;

internal static class CompressionLevelExtensions
{
	public static System.IO.Compression.CompressionLevel ToCompressionLevel(this CompressionLevel2 level) => ToCompressionLevel((int)level);

	public static System.IO.Compression.CompressionLevel ToCompressionLevel(this fkm level) => ToCompressionLevel((int)level);

	private static System.IO.Compression.CompressionLevel ToCompressionLevel(this int level)
	{
		switch (level)
		{
			case  0: return System.IO.Compression.CompressionLevel.NoCompression;
			case  9: return System.IO.Compression.CompressionLevel.SmallestSize;
			// Levels 1 to 4 and negative levels give Fastest; 5 to 8 and levels above 9 give
			// Optimal, so 6 gives Optimal.
			default: return level <= 4 ? System.IO.Compression.CompressionLevel.Fastest : System.IO.Compression.CompressionLevel.Optimal;
		}
	}
}
