/*
 * Builds a byte sequence as an immutable linked chain: each Append returns a new node that points
 * at the previous one, and CopyTo writes the bytes out in append order.
 */
using System;
internal sealed class ByteChain
{
	private readonly ByteChain previous;

	private readonly byte value;

	private readonly int count;

	private readonly byte last;

	public ByteChain(byte a)
		: this(a, a, 1, null)
	{
	}

	private ByteChain(byte a, byte b, int c, ByteChain d)
	{
		value = a;
		last = b;
		count = c;
		previous = d;
	}

	private static readonly ByteChain Empty = new ByteChain(0, 0, 0, null);

	public int GetCount()
	{
		return count;
	}

	public byte GetLast()
	{
		return last;
	}

	/// <summary>
	/// Appending to Empty starts a fresh one-byte chain. Otherwise the new node copies last from
	/// this node, so it keeps the chain's first byte.
	/// </summary>
	public ByteChain Append(byte a)
	{
		if (this == Empty)
		{
			return new ByteChain(a);
		}
		return new ByteChain(a, GetLast(), GetCount() + 1, this);
	}

	public int CopyTo(Span<byte> a, int b)
	{
		if (GetCount() == 0)
		{
			return 0;
		}
		if (GetCount() == 1)
		{
			a[b] = value;
			return 1;
		}
		ByteChain current = this;
		int lastIndex = GetCount() - 1;
		if (lastIndex >= a.Length)
		{
			iye.bxww(StringTable.GetLabel(-535586486));
		}
		// Walks from the newest node backwards, so bytes 1, 2, 3 appended in that order land at
		// a[b], a[b+1] and a[b+2].
		for (int i = lastIndex; i >= 0; i--)
		{
			a[b + i] = current.value;
			current = current.previous;
		}
		return GetCount();
	}
}
