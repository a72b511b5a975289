/*
 * Seeks to position and reads a value; 1 yields ChainedContextSubstitution.Read from that
 * position, and any other value yields a NullBlendPass.
 */
using System.IO;

static class TableFactory
{
	public static EffectBase ReadTable(BinaryStreamReader reader, long position, LoadOptions2 options)
	{
		reader.bkpr(position, SeekOrigin.Begin);
		if (reader.bkqc() == 0x1)
			return ChainedContextSubstitution.Read(reader, position, options);
		else
			return new NullBlendPass();
	}
}
