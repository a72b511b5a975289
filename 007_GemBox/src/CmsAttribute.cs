using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography;
internal readonly struct CmsAttribute : IEquatable<CmsAttribute>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string oid;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IList<byte[]> values;

	public CmsAttribute(string oid, byte[][] values)
	{
		this.oid = oid;
		this.values = values;
	}

	/// <summary>
	/// A single value is encoded by the provider, giving an attribute with one value.
	/// </summary>
	public CmsAttribute(string oid, object attributes, CryptoProvider provider) : this(oid, new[] { provider.Encode(attributes, true) }) { }

	public Oid GetOid()
	{
		if (oid == null)
			return null;

		// A known oid uses its table entry with a friendly name. Any other oid falls back to the
		// dotted value used as its own name.
		return KnownTables.Lookup.GetOidByValue(oid) ?? new Oid(oid, oid);
	}

	public IList<byte[]> GetValues() => values;

	public T GetValue<T>(int index, CryptoProvider provider) => (T)provider.Decode(GetValues()[index], typeof(T));

	/// <summary>
	/// Two attributes are equal when the oid matches and the values match byte for byte in the same
	/// order.
	/// </summary>
	public bool Equals(CmsAttribute other)
	{
		if (oid != other.oid)
			return false;

		if (GetValues().Count != other.GetValues().Count)
			return false;

		for (var i = 0; i < GetValues().Count; i++)
		{
			var value = GetValues()[i];
			var otherValue = other.GetValues()[i];

			if (value.Length != otherValue.Length)
				return false;

			for (var j = 0; j < value.Length; j++)
			{
				if (value[j] != otherValue[j])
					return false;
			}
		}

		return true;
	}

	public override bool Equals(object obj) => obj is CmsAttribute other && Equals(other);

	/// <summary>
	/// The hash uses the oid alone, which stays consistent with Equals because equal attributes
	/// always share an oid.
	/// </summary>
	public override int GetHashCode() => HashExtensions.SafeHashCode(oid);

	public override string ToString() => OidMap.FormatOid(GetOid());
}
