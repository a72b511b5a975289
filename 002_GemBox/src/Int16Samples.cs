/// <summary>
/// Holds 16-bit values from one font table. Load returns null when the table is missing, and Read
/// takes length / 2 values, so an odd trailing byte is ignored.
/// </summary>
internal sealed class Int16Samples : ReservedBase
{
	private readonly short[] samples;

	public Int16Samples(short[] samples)
	{
		this.samples = samples;
	}

	public short[] GetSamples()
	{
		return samples;
	}

	public static Int16Samples Load(FontFile2 font)
	{
		if (!font.TryOpenTable(ResourceStrings.ResolveString(1898427476), out var reader, out var entry))
		{
			return null;
		}
		using (reader)
		{
			return Read(reader, entry.GetGeneration());
		}
	}

	public static Int16Samples Read(ByteReader reader, uint length)
	{
		int count = (int)(length / 2u);
		return new Int16Samples(reader.lam(count));
	}
}
