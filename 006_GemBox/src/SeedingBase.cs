/// <summary>
/// Initialize reads four groups of four shorts from InputReader and reduces each to an int with
/// ArrayDecoder.atqb, filling seedA, seedB, seedC and seedD in that order. It then reads one more
/// short and passes it to generator. The reads are sequential, so reordering them changes which
/// input value lands in each field. When DebugLog is set, every value is printed to the console.
/// </summary>
internal abstract class SeedingBase : BuilderBase
{
	protected int seedA;

	protected int seedB;

	protected int seedC;

	protected int seedD;

	protected agi generator = new agi();

	public SeedingBase(SegmentReader2 reader)
		: base(reader)
	{
	}

	public override void Initialize()
	{
		short[] array = new short[4];
		InputReader.awwh(array);
		seedA = ArrayDecoder.atqb(array);
		array = new short[4];
		InputReader.awwh(array);
		seedB = ArrayDecoder.atqb(array);
		if (SegmentReader2.DebugLog)
		{
			System.Console.WriteLine(ResourceStrings.GetString(-1865163817) + seedA.ToString() + ResourceStrings.GetString(-1865225479) + seedB.ToString());
		}
		array = new short[4];
		InputReader.awwh(array);
		seedC = ArrayDecoder.atqb(array);
		array = new short[4];
		InputReader.awwh(array);
		seedD = ArrayDecoder.atqb(array);
		if (SegmentReader2.DebugLog)
		{
			System.Console.WriteLine(ResourceStrings.GetString(-1865164438) + seedC.ToString() + ResourceStrings.GetString(-1865220891) + seedD.ToString());
		}
		short value = InputReader.awwh();
		generator.__n7bc23fd78d384bf612f96f22(value);
		if (SegmentReader2.DebugLog)
		{
			System.Console.WriteLine(ResourceStrings.GetString(-1865164479) + value.ToString());
		}
	}
}
