/*
 * Holds scalar parameters and per-entry arrays sized by count, keeps RunningWeight as a prefix sum
 * of Weights, and renders everything as text in ToString.
 */
using System.Runtime.CompilerServices;

internal sealed class CodeTable2
{
	public int Base;

	public int Limit;

	public int Step;

	public int Offset;

	public int Tag;

	public int[] Lengths;

	public int[] Kinds;

	public int[] Weights;

	public int RunningWeight;

	public int[][] Segments;

	public int[] Slots;

	public CodeTable2(int baseValue, int limit, int step, int offset, int count)
	{
		Base = baseValue;
		Limit = limit;
		Step = step;
		Offset = offset;
		Kinds = new int[count];
		Lengths = new int[count];
		Weights = new int[count];
		Segments = new int[count][];
		Slots = new int[count];
		// Every Slots entry starts at -1, while Kinds, Lengths and Weights start at zero and each
		// Segments row stays null until assigned from outside.
		for (int i = count - 1; i >= 0; i--)
		{
			Slots[i] = -1;
		}
	}

	/// <summary>
	/// RunningWeight becomes the sum of Weights[0..index] only, not the whole array: with weights
	/// {2, 3, 5}, SetWeight(1, 4) yields 2 + 4 = 6 and leaves index 2 out.
	/// </summary>
	public void SetWeight(int index, int weight)
	{
		Weights[index] = weight;
		RunningWeight = 0;
		for (int i = 0; i <= index; i++)
		{
			RunningWeight += Weights[i];
		}
	}

	public override string ToString()
	{
		string text = StringTable.bvwc(-1060649934) + Base + StringTable.bvwc(-1060705800) + Limit + StringTable.bvwc(-1060705800) + Step + StringTable.bvwc(-1060705800) + Offset;
		text = text + StringTable.bvwc(-1060649959) + Tag + StringTable.bvwc(-1060649966);
		if (Lengths != null)
		{
			// Lengths sets the loop bound, so Kinds, Weights and Slots must be at least as long; a
			// null Segments row prints no segment list.
			for (int i = 0; i < Lengths.Length; i++)
			{
				text = text + StringTable.bvwc(-1060649867) + i + StringTable.bvwc(-1060649905) + Kinds[i] + StringTable.bvwc(-1060649890) + Lengths[i] + StringTable.bvwc(-1060649901) + Weights[i] + StringTable.bvwc(-1060649568) + Slots[i];
				if (Segments != null && Segments[i] != null)
				{
					text += StringTable.bvwc(-1060702106);
					for (int j = 0; j < Segments[i].Length; j++)
					{
						text = text + Segments[i][j] + StringTable.bvwc(-1060707010);
					}
					text += StringTable.bvwc(-1060649552);
				}
				text += StringTable.bvwc(-1060706939);
			}
		}
		return text + StringTable.bvwc(-1060649592) + RunningWeight;
	}
}
