/*
 * Wraps a PdfName so it is compared and hashed by value, and recognizes and builds prefixed keys
 * made of six uppercase letters, a '+', then the base key. Create derives the six letters from a
 * seed. GetBaseKey and Normalize strip a recognized prefix, and GetKeyPrefix returns it. A null
 * key acts as PdfName.GetEmpty() everywhere GetKey is used.
 */
using System;
using System.Diagnostics;

internal struct UniqueKey : IEquatable<UniqueKey>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfName key;

	internal UniqueKey(PdfName key)
	{
		this.key = key;
	}

	public UniqueKey(NameKind kind) : this(ColorConverter.ToName<NameKind>(kind))
	{
	}

	public UniqueKey(string key) : this(PdfName.Create(key))
	{
	}

	public UniqueKey(UniqueKey key, PdfName suffix) : this(PdfName.Create(ByteSegment.Concat(key.GetKey().GetBytes(), suffix.GetBytes(), 45)))
	{
	}

	internal PdfName GetKey()
	{
		return key ?? PdfName.GetEmpty();
	}

	/// <summary>
	/// Returns null for both a null key and an empty key.
	/// </summary>
	internal PdfName GetValidKey()
	{
		if (key != null && key.GetBytes().GetCount() != 0)
			return key;

		return null;
	}

	internal bool IsUniqueKey()
	{
		if (key != null)
		{
			ByteSegment bytes = key.GetBytes();
			// Requires more than seven bytes, so the base after the '+' must be non-empty for the
			// key to count as prefixed.
			if (bytes.GetCount() > 7)
			{
				for (int i = 0; i < 6; i++)
					if (bytes[i] < 'A' || bytes[i] > 'Z')
						return false;

				return bytes[6] == '+';
			}
		}

		return false;
	}

	internal PdfName GetBaseKey()
	{
		if (!IsUniqueKey())
			return GetKey();

		return key.Substring(7);
	}

	internal PdfName GetKeyPrefix()
	{
		if (!IsUniqueKey())
			return PdfName.GetEmpty();

		// The six letters without the '+'.
		return key.Substring(0, 6);
	}

	internal UniqueKey Normalize()
	{
		if (!IsUniqueKey())
			return this;

		return new UniqueKey(GetBaseKey());
	}

	internal UniqueKey Create(int seed)
	{
		ByteSegment baseKey = GetKey().GetBytes();
		// An existing prefix is replaced, not stacked, so repeated calls keep a single prefix.
		if (IsUniqueKey())
			baseKey = baseKey.Slice(7);

		byte[] bytes = new byte[7 + baseKey.GetCount()];
		baseKey.CopyTo(bytes, 7);
		bytes[6] = (byte)'+';

		// 308915776 is 26^6, so the reduced seed fits six base-26 digits. They are written from
		// the right: seed 27 gives "AAAABB".
		seed = Math.Abs(seed) % 308915776;
		for (int i = 5; i >= 0; i--)
		{
			bytes[i] = (byte)(seed % 26 + 'A');
			seed /= 26;
		}

		return new UniqueKey(PdfName.Create(bytes));
	}

	public override string ToString()
	{
		return GetKey().ToString();
	}

	/// <summary>
	/// Goes through GetKey, so a null key and an empty key compare equal and hash alike.
	/// </summary>
	public bool Equals(UniqueKey other)
	{
		return GetKey().Equals(other.GetKey());
	}

	public override bool Equals(object obj)
	{
		return obj is UniqueKey other && Equals(other);
	}

	public override int GetHashCode()
	{
		return GetKey().GetHashCode();
	}

	public static bool operator ==(UniqueKey left, UniqueKey right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(UniqueKey left, UniqueKey right)
	{
		return !(left == right);
	}
}
