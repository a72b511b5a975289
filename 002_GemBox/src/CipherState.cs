internal sealed class CipherState
{
	private bool flagOne;
	private bool flagTwo;
	private bool flagThree;
	private readonly byte[] blockA;
	private readonly byte[] blockB;
	public CipherState()
	{
		blockA = new byte[4];
		blockB = new byte[4];
	}
	public bool GetFlagOne()
	{
		return flagOne;
	}
	public void SetFlagOne(bool a)
	{
		flagOne = a;
	}
	public bool GetFlagTwo()
	{
		return flagTwo;
	}
	public void SetFlagTwo(bool a)
	{
		flagTwo = a;
	}
	public bool GetFlagThree()
	{
		return flagThree;
	}
	public void SetFlagThree(bool a)
	{
		flagThree = a;
	}
	public byte[] GetBlockA()
	{
		return blockA;
	}
	public byte[] GetBlockB()
	{
		return blockB;
	}
}
