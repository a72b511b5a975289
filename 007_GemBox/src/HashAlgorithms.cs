/// <summary>
/// Gives digest sizes by algorithm name, a name map built once in the static constructor, and
/// one-shot hashing helpers. Each Compute method creates and disposes its own HashAlgorithm, so no
/// instance is shared between calls.
/// </summary>
internal static class HashAlgorithms
{
	private static readonly System.Collections.Generic.Dictionary<string, int> hashSizes;

	public static readonly OidMap OidMap;

	static HashAlgorithms()
	{
		// Sizes are in bytes, so 16 means a 128-bit digest and 64 means 512 bits. Lookups use the
		// default comparer and are case-sensitive.
		hashSizes = new System.Collections.Generic.Dictionary<string, int>
		{
			{
				StringPool.GetString(-1530269785),
				16
			},
			{
				StringPool.GetString(-1530269767),
				20
			},
			{
				StringPool.GetString(-1530269751),
				20
			},
			{
				StringPool.GetString(-1530273551),
				32
			},
			{
				StringPool.GetString(-1530269732),
				48
			},
			{
				StringPool.GetString(-1530269743),
				64
			}
		};
		OidMap map = new OidMap();
		// Each Add pairs a pooled string with one of the algorithm names above. Each AddEntry
		// takes, as its second argument, the first argument of an earlier Add, chaining onto those
		// entries before Build produces the stored map.
		map.Add(StringPool.GetString(-1530269722), StringPool.GetString(-1530269785));
		map.Add(StringPool.GetString(-1530270705), StringPool.GetString(-1530269767));
		map.Add(StringPool.GetString(-1530270694), StringPool.GetString(-1530269751));
		map.Add(StringPool.GetString(-1530270682), StringPool.GetString(-1530273551));
		map.Add(StringPool.GetString(-1530270645), StringPool.GetString(-1530269732));
		map.Add(StringPool.GetString(-1530270616), StringPool.GetString(-1530269743));
		OidMap = map.AddEntry(StringPool.GetString(-1530270579), StringPool.GetString(-1530270705)).AddEntry(StringPool.GetString(-1530270562), StringPool.GetString(-1530270694)).AddEntry(StringPool.GetString(-1530270574), StringPool.GetString(-1530270682)).AddEntry(StringPool.GetString(-1530270560), StringPool.GetString(-1530270645)).AddEntry(StringPool.GetString(-1530270538), StringPool.GetString(-1530270616))
			.Build();
	}

	public static int GetHashSize(string algorithmName)
	{
		if (hashSizes.TryGetValue(algorithmName, out var value))
		{
			return value;
		}
		return -1;
	}

	public static byte[] ComputeHash(string algorithmName, System.IO.Stream stream)
	{
		using (System.Security.Cryptography.HashAlgorithm algorithm = System.Security.Cryptography.HashAlgorithm.Create(algorithmName))
		{
			return algorithm.ComputeHash(stream);
		}
	}

	public static byte[] ComputeHashRange(string algorithmName, byte[] buffer, int offset, int count)
	{
		using (System.Security.Cryptography.HashAlgorithm algorithm = System.Security.Cryptography.HashAlgorithm.Create(algorithmName))
		{
			return algorithm.ComputeHash(buffer, offset, count);
		}
	}

	public static byte[] ComputeHash(string algorithmName, byte[] buffer)
	{
		using (System.Security.Cryptography.HashAlgorithm algorithm = System.Security.Cryptography.HashAlgorithm.Create(algorithmName))
		{
			return algorithm.ComputeHash(buffer);
		}
	}

	/// <summary>
	/// A null buffer gives null. BitConverter.ToString writes uppercase hex pairs joined by
	/// hyphens, so bytes 0x0A, 0xFF become "0A-FF"; the pooled string is then replaced with
	/// nothing.
	/// </summary>
	public static string ComputeHashHex(byte[] buffer)
	{
		if (buffer == null)
		{
			return null;
		}
		return System.BitConverter.ToString(ComputeHash(StringPool.GetString(-1530269751), buffer)).Replace(StringPool.GetString(-1530270524), string.Empty);
	}
}
