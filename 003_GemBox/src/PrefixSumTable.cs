/// <summary>
/// Stores four integer values, a Total, and parallel per-entry arrays of keys, values, weights,
/// buckets and owners, all indexed by the same entry number. SetWeight updates one weight and
/// recomputes CumulativeWeight over the entries up to that index. ToString dumps every field. All
/// members are public fields, so callers read and write the arrays directly.
/// </summary>
internal sealed class PrefixSumTable
{
	/// <summary>
	/// Every per-entry array gets length count, and each owner starts at -1 so an entry begins with no
	/// owner.
	/// </summary>
	public PrefixSumTable(int firstValue, int secondValue, int thirdValue, int fourthValue, int count) 
	{
		this.FirstValue = firstValue;
		this.SecondValue = secondValue;
		this.ThirdValue = thirdValue;
		this.FourthValue = fourthValue;
		this.Keys = new int[count];
		this.Values = new int[count];
		this.Weights = new int[count];
		// Only the outer bucket array is allocated, and each entry's bucket stays null until
		// something assigns it.
		this.Buckets = new int[count][];
		this.Owners = new int[count];
		for (int i = count - 1; i >= 0; i--)
		{
			this.Owners[i] = -1;
		}
	}
	/// <summary>
	/// CumulativeWeight is recomputed as the sum of weights 0..index, not of all entries; e.g. weights
	/// {2,3,5} with index = 1 gives 5. Indices past index are ignored.
	/// </summary>
	public void SetWeight(int index, int weight) 
	{
		// index must lie in 0..count-1. A later call with a lower index shrinks the sum: with
		// weights {2,3,5}, SetWeight(2,5) gives 10, then SetWeight(0,2) gives 2.
		this.Weights[index] = weight;
		this.CumulativeWeight = 0;
		for (int k = 0; k <= index; k++)
		{
			this.CumulativeWeight += this.Weights[k];
		}
	}
	public override string ToString() 
	{
		string text = StringTable.GetLabel(-535679623);
		text = text + FirstValue.ToString() + StringTable.GetLabel(-535625524) + SecondValue.ToString();
		text = text + StringTable.GetLabel(-535625524) + ThirdValue.ToString() + StringTable.GetLabel(-535625524) + FourthValue.ToString();
		text = text + StringTable.GetLabel(-535679648) + Total.ToString() + StringTable.GetLabel(-535679847);
		if (Values != null) 
		{
			// The loop runs to Values.Length and indexes Keys, Weights and Owners with the same i,
			// so those arrays must be at least as long as Values.
			for (int i = 0; i < Values.Length; i++)
			{
				text = text + StringTable.GetLabel(-535679868) + i.ToString() + StringTable.GetLabel(-535679810) + Keys[i].ToString();
				text = text + StringTable.GetLabel(-535679827) + Values[i].ToString();
				text = text + StringTable.GetLabel(-535679782) + Weights[i].ToString() + StringTable.GetLabel(-535679785);
				text = text + Owners[i].ToString();
				// Null bucket entries are skipped rather than printed.
				if (Buckets != null && Buckets[i] != null) 
				{
					text += StringTable.GetLabel(-535621294);
					for (int j = 0; j < Buckets[i].Length; j++)
					{
						text = text + Buckets[i][j].ToString() + StringTable.GetLabel(-535622646);
					}
					text += StringTable.GetLabel(-535679801);
				}
				text += StringTable.GetLabel(-535622479);
			}
		}
		text = text + StringTable.GetLabel(-535679745) + CumulativeWeight.ToString();
		return text;
	}
	public int FirstValue;
	public int SecondValue;
	public int ThirdValue;
	public int FourthValue;
	public int Total;
	public int[] Values;
	public int[] Keys;
	public int[] Weights;
	public int CumulativeWeight;
	public int[][] Buckets;
	public int[] Owners;
}
