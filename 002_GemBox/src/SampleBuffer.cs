/// <summary>
/// Holds one float per slot, b slots in all. Create picks blc when the table has exactly one entry
/// and hct otherwise.
/// </summary>
internal abstract class SampleBuffer : TextRunBase
{
	public float[] Values;
	protected internal SampleBuffer(GlyphIndexTable a, int b) : base(a, b)
	{
		Values = new float[b];
	}
	public static SampleBuffer Create(GlyphIndexTable a, int b)
	{
		if (a.EntryCount == 1)
		{
			return new blc(a, b);
		}
		return new hct(a, b);
	}
	public float GetValue(int a)
	{
		return Values[a];
	}
}
