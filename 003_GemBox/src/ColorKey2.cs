/*
 * A value key for a named colour: a name, a three-element ushort rgb array and an optional alpha
 * array. Equality and hashing both work on array contents element by element, so two keys built
 * from different arrays with equal values are equal.
 */
using System;
using System.Diagnostics;

internal readonly struct ColorKey2 : IEquatable<ColorKey2>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string name;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort[] rgb, alpha;

	public ColorKey2(string name, ushort[] rgb, ushort[]? alpha)
	{
		Guard.NotNull(name, StringTable.GetLabel(-535606557));
		Guard.NotNull(rgb, StringTable.GetLabel(-535576543));
		// Only rgb has a length rule; alpha may be null or any length.
		Guard.IsTrue(rgb.Length == 3, StringTable.GetLabel(-535576543), StringTable.GetLabel(-535576490));

		this.name = name;
		// The arrays are stored as given, so changing them after construction changes this key's
		// equality and hash.
		this.rgb = rgb;
		this.alpha = alpha;
	}

	public string GetName() => name;

	public ushort[] GetMin() => rgb;

	public ushort[]? GetMax() => alpha;

	public static bool operator ==(ColorKey2 a, ColorKey2 b)
		=> a.Equals(b);

	public static bool operator !=(ColorKey2 a, ColorKey2 b)
		=> !a.Equals(b);

	public override bool Equals(object? obj)
	{
		if (obj is ColorKey2 t)
		{
			return Equals(t);
		}
		return false;
	}

	public bool Equals(ColorKey2 other)
	{
		// AsSpan on a null array yields an empty span, so a null alpha equals a zero-length alpha
		// here.
		return GetName().Equals(other.GetName())
			&& GetMin().AsSpan().SequenceEqual(other.GetMin().AsSpan())
			&& GetMax().AsSpan().SequenceEqual(other.GetMax().AsSpan());
	}

	public override int GetHashCode()
	{
		// Hashes array contents, as Equals compares them; a null alpha hashes like an empty one.
		var hash = default(HashBuilder);
		hash.Add(GetName());
		foreach (ushort value in GetMin().AsSpan())
			hash.Add(value);
		foreach (ushort value in GetMax().AsSpan())
			hash.Add(value);
		return hash.ToHashCode();
	}

	public override string ToString()
		=> GetName();
}
