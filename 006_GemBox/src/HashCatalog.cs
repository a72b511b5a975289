/*
 * Looks up digest sizes and computes hashes by algorithm name. A static dictionary maps six
 * resource-stored names to byte lengths. The static constructor feeds resource-string pairs into a
 * NameTableBuilder and publishes the finished result as HashAlgorithmOids; in each ccji pair, the
 * second string is one of the dictionary's names. The ComputeHash overloads create a fresh
 * HashAlgorithm by name on each call and dispose it after hashing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

internal static class HashCatalog
{
	/// <summary>
	/// No comparer is passed, so name lookup is ordinal and case-sensitive.
	/// </summary>
	private readonly static Dictionary<string, int> hashAlgNameByteLength =
		new Dictionary<string, int>()
		{
			{ ResourceStrings.GetString(-1865305964), 16 },
			{ ResourceStrings.GetString(-1865305958), 20 },
			{ ResourceStrings.GetString(-1865305974), 20 },
			{ ResourceStrings.GetString(-1865305561), 32 },
			{ ResourceStrings.GetString(-1865305857), 48 },
			{ ResourceStrings.GetString(-1865305886), 64 },
		};

	// https://msdn.microsoft.com/en-us/library/system.security.cryptography.hashalgorithm%28v=vs.110%29.aspx
	// https://msdn.microsoft.com/en-us/library/system.security.cryptography.hashalgorithm

	public static readonly NameTableBuilder HashAlgorithmOids;
	static HashCatalog()
	{
		var builder = new NameTableBuilder();
		builder.ccji(ResourceStrings.GetString(-1865305899), ResourceStrings.GetString(-1865305964));
		builder.ccji(ResourceStrings.GetString(-1865305908), ResourceStrings.GetString(-1865305958));
		builder.ccji(ResourceStrings.GetString(-1865304263), ResourceStrings.GetString(-1865305974));
		builder.ccji(ResourceStrings.GetString(-1865304299), ResourceStrings.GetString(-1865305561));
		builder.ccji(ResourceStrings.GetString(-1865304312), ResourceStrings.GetString(-1865305857));
		builder.ccji(ResourceStrings.GetString(-1865304213), ResourceStrings.GetString(-1865305886));
		HashAlgorithmOids = builder
			.ccjj(ResourceStrings.GetString(-1865304242), ResourceStrings.GetString(-1865305908))
			.ccjj(ResourceStrings.GetString(-1865304131), ResourceStrings.GetString(-1865304263))
			.ccjj(ResourceStrings.GetString(-1865304159), ResourceStrings.GetString(-1865304299))
			.ccjj(ResourceStrings.GetString(-1865304173), ResourceStrings.GetString(-1865304312))
			.ccjj(ResourceStrings.GetString(-1865304187), ResourceStrings.GetString(-1865304213))
			.ccjk();
	}

	public static int GetHashSize(string hashAlg)
	{
		int value;
		if (hashAlgNameByteLength.TryGetValue(hashAlg, out value))
			return value;
		// -1 marks an unknown name, so callers must check for it before using the result as a
		// length.
		return -1;
	}

	public static byte[] ComputeHash(string hashAlg, Stream hashData)
	{
		// A new instance is created and disposed on every call, so no hashing state is shared
		// between calls or threads.
		using (HashAlgorithm hash = HashAlgorithm.Create(hashAlg))
			return hash.ComputeHash(hashData);
	}

	public static byte[] ComputeHash(string hashAlg, byte[] buffer, int offset, int size)
	{
		using (HashAlgorithm hash = HashAlgorithm.Create(hashAlg))
			return hash.ComputeHash(buffer, offset, size);
	}

	public static byte[] ComputeHash(string hashAlg, byte[] buffer)
	{
		using (HashAlgorithm hash = HashAlgorithm.Create(hashAlg))
			return hash.ComputeHash(buffer);
	}

	public static string ComputeHashHex(byte[] hash)
	{
		// Null input returns null rather than being hashed. Otherwise the bytes are hashed again
		// with the name the length table lists at 20 bytes. BitConverter.ToString then renders the
		// digest as hyphen-separated uppercase hex pairs, and Replace removes every occurrence of
		// another resource string.
		if (hash == null) return null;
		return BitConverter.ToString(ComputeHash(ResourceStrings.GetString(-1865305974), hash)).Replace(ResourceStrings.GetString(-1865220544), string.Empty);
	}
}
