/*
 * Carries scan parameters plus an optional int list, and formats them all as one labelled text
 * line.
 */
#region ProfileSnapshot

internal sealed class ProfileSnapshot : ScanInfo
{
	#region Fields

	public int Index;
	public int Level;
	public int Start;
	public int End;
	public int Count;
	public bool IsEnabled;
	public int Offset;
	public int Length;
	public int Step;
	public int[] Values;

	#endregion
	#region Methods

	public override string ToString()
	{
		// Width, Height and Depth come from ScanInfo; every value is preceded by its own resource
		// label in this fixed order.
		string text = StringResources.GetString(1104400695) + Width.ToString()
			+ StringResources.GetString(1104334560) + Height.ToString()
			+ StringResources.GetString(1104400686) + Depth.ToString()
			+ StringResources.GetString(1104400720) + Count.ToString()
			+ StringResources.GetString(1104400719) + Step.ToString()
			+ StringResources.GetString(1104400764) + Offset.ToString()
			+ StringResources.GetString(1104408209) + IsEnabled.ToString()
			+ StringResources.GetString(1104408245) + Index.ToString()
			+ StringResources.GetString(1104408248) + Level.ToString()
			+ StringResources.GetString(1104408239) + Start.ToString()
			+ StringResources.GetString(1104408272) + End.ToString()
			+ StringResources.GetString(1104408261) + Length.ToString();

		// The Values section, with its opening and closing labels, appears only when the array is
		// set; an empty array prints just the two labels.
		if (Values != null)
		{
			text += StringResources.GetString(1104408309);
			for (int i = 0; i < Values.Length; i++)
				text = text + StringResources.GetString(1104334584) + Values[i].ToString();
			text += StringResources.GetString(1104408316);
		}

		return text;
	}

	#endregion
}

#endregion
