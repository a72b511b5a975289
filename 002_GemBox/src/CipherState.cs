/// <summary>
/// Holds three flags and two 4-byte buffers. The buffers are made once in the constructor and
/// handed out by reference. Any caller that writes into a buffer changes state that every holder of
/// this object sees.
/// </summary>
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
	public void SetFlagOne(bool value)
	{
		flagOne = value;
	}
	public bool GetFlagTwo()
	{
		return flagTwo;
	}
	public void SetFlagTwo(bool value)
	{
		flagTwo = value;
	}
	public bool GetFlagThree()
	{
		return flagThree;
	}
	public void SetFlagThree(bool value)
	{
		flagThree = value;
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
