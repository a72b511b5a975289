/// <summary>
/// Base scale source; GetScale returns 0 unless a subclass overrides it.
/// </summary>
internal class ScaleProvider
{
	public ScaleProvider()
	{
	}

	public virtual double GetScale(int index)
	{
		return 0.0;
	}
}
