/*
 * Holds a Block and an optional index, both replaceable through setters; the index stays null
 * until SetIndex is called.
 */
using GemBox.Document;

internal sealed class BlockState
{
	Block block;
	int? index;

	public BlockState(Block block)
	{
		SetBlock(block);
	}

	public Block GetBlock()
	{
		return block;
	}

	public void SetBlock(Block value)
	{
		block = value;
	}

	public int? GetIndex()
	{
		return index;
	}

	public void SetIndex(int? value)
	{
		index = value;
	}
}
