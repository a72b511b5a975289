/*
 * Abstract source of bytes that subclasses expose either whole or as a list of chunks, plus a
 * HasContent check.
 */
using System.Collections.Generic;

internal abstract class ContentProvider
{
	public abstract bool HasContent();

	public abstract byte[] GetContent();

	public abstract IList<byte[]> GetChunks();

	protected ContentProvider()
	{
	}
}
