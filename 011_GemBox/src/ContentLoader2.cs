/*
 * Seeks to startPosition and reads a 16-bit format; format 1 is parsed by hgp.bmtw, and any other
 * value yields a NullBlendPass.
 */
using System.IO;

internal static class ContentLoader2
{
	public static EffectBase Load(BinaryStreamReader stream, long startPosition, LoadOptions2 direction)
	{
		stream.bkpr(startPosition, SeekOrigin.Begin);
		if (stream.bkqc() == 1)
		{
			return hgp.bmtw(stream, startPosition, direction);
		}
		return new NullBlendPass();
	}
}
