/// <summary>
/// Equality key made of a sheet id and a packed long, which holds either three 16-bit parts
/// combined by PackKey or a raw index stored as given; Equals and GetHashCode use both fields, and
/// the Get*Part accessors unpack the 16-bit fields.
/// </summary>
internal sealed class CellKey
{
	private long packedIndex;
	private int sheetId;

	public CellKey(int thirdPart, int secondPart, int sheetId, int firstPart)
	{
		this.packedIndex = PackKey(thirdPart, secondPart, firstPart);
		this.sheetId = sheetId; //sheetID
	}

	public CellKey(int index, int sheetId)
	{
		this.sheetId = sheetId; //sheetID
		this.packedIndex = index; //index
	}

	public static long PackKey(int thirdPart, int secondPart, int firstPart)
	{
		// Each part is masked to 16 bits, so higher bits are lost and -1 comes back as 65535:
		// third goes to bits 48–63, second to 32–47, first to 0–15, with 16–31 left zero; (1, 2,
		// 3) packs to 0x0001000200000003.
		return ((thirdPart & 0xFFFFL) << 48) + ((secondPart & 0xFFFFL) << 32) + (firstPart & 0xFFFFL);
	}

	public override int GetHashCode()
	{
		int num = (int) (packedIndex ^ BitOps2.cekc(packedIndex, 32));
		return num + 17 * sheetId;
	}

	public override bool Equals(object obj)
	{
		CellKey other = (CellKey) obj;
		return packedIndex == other.packedIndex && sheetId == other.sheetId;
	}

	public int GetIndex()
	{
		return sheetId;
	}

	public int GetFirstPart()
	{
		return (int) (packedIndex & 0xFFFFL);
	}

	public int GetSecondPart()
	{
		return (int) (packedIndex >> 32 & 0xFFFFL);
	}

	public int GetThirdPart()
	{
		return (int) (packedIndex >> 48 & 0xFFFFL);
	}
}
