/// <summary>
/// Keeps an enabled flag that starts false and a buffer size that starts at 256, behind plain
/// getters and setters, on top of a base built with fixed constructor arguments.
/// </summary>
internal sealed class ChartOptions : BufferStateBase
{
	private bool isEnabled;

	private int bufferSize = 256;

	internal ChartOptions()
		: base(CharClass.brqj, 7, true, false, false, false, false, false)
	{
	}

	internal bool GetIsEnabled()
	{
		return isEnabled;
	}

	internal void SetIsEnabled(bool value)
	{
		isEnabled = value;
	}

	internal int GetBufferSize()
	{
		return bufferSize;
	}

	internal void SetBufferSize(int value)
	{
		bufferSize = value;
	}
}
