/// <summary>
/// Stores a curve set of raw bytes, optionally flagged as text, and compares it by value over the
/// base data, the byte content and the text flag. Also provides a two-way map between two value
/// types, kept in paired dictionaries, and a char search that takes a StringComparison.
/// </summary>
internal sealed class RawData : CurveSetBase, System.IEquatable<RawData>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte[] data;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool isText;

	public RawData(byte[] bytes)
		: this(bytes, false, FixedDataKind.Unknown)
	{
	}

	public RawData(byte[] bytes, bool isText)
		: this(bytes, isText, FixedDataKind.Unknown)
	{
	}

	public RawData(byte[] bytes, bool isText, FixedDataKind kind)
		: base(CurveKind.Data, kind)
	{
		// A null array throws; a non-null array is kept by reference, not copied, so later changes
		// to it show through GetData, Equals and GetHashCode.
		data = bytes ?? throw new System.ArgumentException(ResourceStrings.GetString(-1865258475));
		this.isText = isText;
	}

	public byte[] GetData()
	{
		return data;
	}

	public bool IsText()
	{
		return isText;
	}

	public string? GetText()
	{
		if (!IsText())
		{
			return null;
		}
		// Decodes every byte as ASCII; data not flagged as text yields null instead.
		return System.Text.Encoding.ASCII.GetString(GetData(), 0, GetData().Length);
	}

	public override bool Equals(CurveSetBase? other)
	{
		if (other is RawData rawData)
		{
			return Equals(rawData);
		}
		return false;
	}

	public bool Equals(RawData? other)
	{
		if (other == null)
		{
			return false;
		}
		if (object.ReferenceEquals(this, other))
		{
			return true;
		}
		// Equal only when the base comparison passes, the bytes match element by element, and the
		// text flags agree.
		if (base.Equals(other) && System.MemoryExtensions.SequenceEqual<byte>(System.MemoryExtensions.AsSpan<byte>(GetData()), (System.ReadOnlySpan<byte>)other.GetData()))
		{
			return IsText() == other.IsText();
		}
		return false;
	}

	public override bool Equals(object? obj)
	{
		if (obj is RawData rawData)
		{
			return Equals(rawData);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Combines the same three parts that Equals checks, so equal instances hash alike.
		return HashCombiner.Of<CurveKind, int, bool>(GetIdentity(), ComputeDataHash(GetData()), IsText());
	}

	private static int ComputeDataHash(byte[] bytes)
	{
		int hash = 17;
		foreach (byte b in bytes)
		{
			// Bytes {1, 2} give 17*31+1 = 528, then 528*31+2 = 16370; an empty array gives 17.
			// Overflow wraps instead of throwing.
			hash = unchecked(hash * 31 + b);
		}
		return hash;
	}
}
internal sealed class BiDictionary<T0, T1> where T0 : struct where T1 : struct
{
	private readonly System.Collections.Generic.Dictionary<T0, T1> forwardMap = new System.Collections.Generic.Dictionary<T0, T1>();

	private readonly System.Collections.Generic.Dictionary<T1, T0> reverseMap = new System.Collections.Generic.Dictionary<T1, T0>();

	public System.Collections.Generic.Dictionary<T0, T1> ForwardMap => forwardMap;

	public System.Collections.Generic.Dictionary<T1, T0> ReverseMap => reverseMap;

	public void ClearAll()
	{
		ForwardMap.Clear();
		ReverseMap.Clear();
	}

	/// <summary>
	/// Dictionary.Add throws on a key already present on either side, so pairs added here stay
	/// one-to-one.
	/// </summary>
	public void AddPair(T0 key0, T1 key1)
	{
		ForwardMap.Add(key0, key1);
		ReverseMap.Add(key1, key0);
	}

	public bool TryGetByFirst(T0 key0, out T1 key1)
	{
		return ForwardMap.TryGetValue(key0, out key1);
	}

	public bool TryGetBySecond(T1 key1, out T0 key0)
	{
		return ReverseMap.TryGetValue(key1, out key0);
	}

	public bool ContainsFirst(T0 key0)
	{
		return ForwardMap.ContainsKey(key0);
	}

	public bool ContainsSecond(T1 key1)
	{
		return ReverseMap.ContainsKey(key1);
	}
}
internal static class StringExtensions2
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static int IndexOfChar(this string haystack, char needle, System.StringComparison comparison)
	{
		// The char becomes a one-character string because the overload that takes a comparison
		// accepts a string.
		return haystack.IndexOf(needle.ToString(), comparison);
	}
}
