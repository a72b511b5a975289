/// <summary>
/// Holds three tables allocated up front: a 3-element uint array, a 4×8 grid whose TripleSlotStore
/// cells are created eagerly, and four 17-slot arrays left null. The getters hand out the live
/// arrays, so callers change them directly.
/// </summary>
internal sealed class CodecTables
{
	private readonly uint[] VlcBase;
	private readonly TripleSlotStore[,] VlcBitString;
	private readonly TripleSlotStore[][] VlcHuffVal;

	public CodecTables()
	{
		this.VlcBase = new uint[3];
		this.VlcBitString = new TripleSlotStore[4, 8];
		this.VlcHuffVal = new TripleSlotStore[4][];

		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 8; j++)
				VlcBitString[i, j] = new TripleSlotStore();
		}

		for (int i = 0; i < 4; i++)
			VlcHuffVal[i] = new TripleSlotStore[17];
	}

	public uint[] GetCounters()
	{
		return VlcBase;
	}

	public TripleSlotStore[,] GetTiles()
	{
		return VlcBitString;
	}

	public TripleSlotStore[][] GetRowBuffers()
	{
		return VlcHuffVal;
	}
}
