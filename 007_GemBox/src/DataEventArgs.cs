using System;

/// <summary>
/// Event data that carries the number of bytes received.
/// </summary>
sealed class DataEventArgs : EventArgs
{
	private readonly int count;

	public DataEventArgs(int count)
	{
		this.count = count;
	}

	public int GetCount() => count;
}
