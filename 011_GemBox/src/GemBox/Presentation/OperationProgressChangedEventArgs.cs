namespace GemBox.Presentation;

using System.ComponentModel;

/// <summary>
/// Arguments for event which gets raised when there is a progress in paginating a presentation contents.
/// </summary>
public class OperationProgressChangedEventArgs : ProgressChangedEventArgs
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool cancelRequested;

	/// <summary>
	/// Information about progress change e.g. previous and current operation progress.
	/// </summary>
	/// <param name="progressPercentage">Percentage of how much progress was done.</param>
	/// <param name="userState">Information about progress change e.g. previous and current operation progress.</param>
	internal OperationProgressChangedEventArgs(int progressPercentage, object userState)
		: base(progressPercentage, userState)
	{
	}

	/// <summary>
	/// Only CancelOperation sets this flag and nothing here clears it, so once a handler cancels,
	/// it stays requested for this instance.
	/// </summary>
	internal bool IsCancelRequested() => this.cancelRequested;

	private void SetCancelRequested(bool value)
	{
		this.cancelRequested = value;
	}

	/// <summary>
	/// Stops the current pagination operation.
	/// </summary>
	public void CancelOperation()
	{
		this.SetCancelRequested(true);
	}
}
