/// <summary>
/// Execute fills four seed fields in a fixed order. Each seed comes from a fresh four-element short
/// array filled by ByteStream.abjg and combined by BitOps.ReadInt32. Execute then reads one more
/// short and passes it to Generator. When DebugSettings.Enabled is set, it prints the seeds in
/// pairs and then the final value to the console. Reordering the reads changes which stream values
/// land in which seed.
/// </summary>
internal abstract class ShortCheckBase : ayg
{
	protected int FirstSeed;

	protected int SecondSeed;

	protected int ThirdSeed;

	protected int FourthSeed;

	protected itg Generator = new itg();

	public ShortCheckBase(DebugSettings a)
		: base(a)
	{
	}

	public override void Execute()
	{
		short[] array = new short[4];
		ByteStream.abjg(array);
		FirstSeed = BitOps.ReadInt32(array);
		array = new short[4];
		ByteStream.abjg(array);
		SecondSeed = BitOps.ReadInt32(array);
		if (DebugSettings.Enabled)
		{
			System.Console.WriteLine(StringTable.bvwc(-1060749583) + FirstSeed.ToString() + StringTable.bvwc(-1060723277) + SecondSeed.ToString());
		}
		array = new short[4];
		ByteStream.abjg(array);
		ThirdSeed = BitOps.ReadInt32(array);
		array = new short[4];
		ByteStream.abjg(array);
		FourthSeed = BitOps.ReadInt32(array);
		if (DebugSettings.Enabled)
		{
			System.Console.WriteLine(StringTable.bvwc(-1060749450) + ThirdSeed.ToString() + StringTable.bvwc(-1060705800) + FourthSeed.ToString());
		}
		short num = ByteStream.abjg();
		Generator.__n90f9499df5e1b87c3c14d14d(num);
		if (DebugSettings.Enabled)
		{
			System.Console.WriteLine(StringTable.bvwc(-1060749473) + num.ToString());
		}
	}
}
