/*
 * Holds two separate lists of byte arrays; each getter returns the live list itself, so callers
 * fill it directly.
 */
using System.Collections.Generic;
internal sealed class ByteBlockLists
{
	private readonly IList<byte[]> firstBlocks = new List<byte[]>();

	private readonly IList<byte[]> secondBlocks = new List<byte[]>();

	public IList<byte[]> GetFirstBlocks()
	{
		return firstBlocks;
	}

	public IList<byte[]> GetSecondBlocks()
	{
		return secondBlocks;
	}
}
