/*
 * Pairs an algorithm name with a list of encoded byte-array arguments and compares instances by
 * value. ToOid resolves the name through OidRegistry, and Decode turns one argument back into a
 * typed value through a DigestInput.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

internal readonly struct OidEncodedValue : IEquatable<OidEncodedValue>
{
	#region Fields

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string algorithmName;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly IList<byte[]> args;

	#endregion

	#region OidEncodedValue(string, byte[][])

	public OidEncodedValue(string algorithmName, byte[][] args)
	{
		this.algorithmName = algorithmName;
		// The array is stored, not copied, so later changes to it show through this value.
		this.args = args;
	}

	#endregion

	#region OidEncodedValue(string, object, DigestInput)

	/// <summary>
	/// Encodes a single object through the translator to build a value with one argument.
	/// </summary>
	public OidEncodedValue(string algorithmName, object o, DigestInput translator)
		: this(algorithmName, new byte[][] { translator.TranslateGeneric(o, true) })
	{
	}

	#endregion

	#region ToOid

	public Oid ToOid()
	{
		if (algorithmName == null)
			return null;
		// A null name gives null. A name not in the registry becomes an Oid whose value and
		// friendly name are both that name.
		return OidRegistry.Default.FindByName(algorithmName) ?? new Oid(algorithmName, algorithmName);
	}

	#endregion

	#region GetEncodedValues

	public IList<byte[]> GetEncodedValues()
	{
		return this.args;
	}

	#endregion

	#region Decode

	public T Decode<T>(int index, DigestInput translator)
	{
		return (T)translator.Translate(this.GetEncodedValues()[index], typeof(T));
	}

	#endregion

	#region Equals(OidEncodedValue)

	/// <summary>
	/// Equal only when the names match exactly and every argument holds the same bytes in the same
	/// positions: [1,2] matches [1,2] but not [1,2,0].
	/// </summary>
	public bool Equals(OidEncodedValue other)
	{
		if (this.algorithmName != other.algorithmName)
			return false;
		if (this.GetEncodedValues().Count != other.GetEncodedValues().Count)
			return false;
		for (int index = 0; index < this.GetEncodedValues().Count; index++)
		{
			byte[] thisArg = this.GetEncodedValues()[index];
			byte[] otherArg = other.GetEncodedValues()[index];

			if (thisArg.Length != otherArg.Length)
				return false;
			for (int j = 0; j < thisArg.Length; j++)
				if (thisArg[j] != otherArg[j])
					return false;
		}

		return true;
	}

	#endregion

	#region Equals(object)

	public override bool Equals(object obj)
	{
		if (obj is OidEncodedValue)
		{
			OidEncodedValue other = (OidEncodedValue)obj;
			return this.Equals(other);
		}
		return false;
	}

	#endregion

	#region GetHashCode

	/// <summary>
	/// Only the name is hashed, so values that are equal under Equals always share a hash, and
	/// values that differ only in their arguments collide.
	/// </summary>
	public override int GetHashCode()
	{
		return HashExtensions.SafeHashCode<string>(algorithmName);
	}

	#endregion

	#region ToString

	public override string ToString()
	{
		return NameTableBuilder.FormatOid(this.ToOid());
	}

	#endregion
}
