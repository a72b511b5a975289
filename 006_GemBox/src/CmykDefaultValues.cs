/// <summary>
/// Supplies the fixed default CMYK component set as one shared instance: four components where
/// index 3 reads 1.0 and any other index reads 0.0, giving (0, 0, 0, 1), and IsNamed reports true.
/// </summary>
internal sealed class CmykDefaultValues : ColorComponents
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static CmykDefaultValues Instance = new CmykDefaultValues();

	private CmykDefaultValues()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int ComponentCount()
	{
		return 4;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsNamed()
	{
		return true;
	}

	protected override double GetComponent(int index)
	{
		if (index != 3)
		{
			return 0.0;
		}
		return 1.0;
	}
}
