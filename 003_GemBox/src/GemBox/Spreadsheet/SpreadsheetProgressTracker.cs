/*
 * Connects the base ProgressTracker to an event handler. Reporting is enabled only when a handler
 * is given, and each report raises the handler and reads back its cancellation request.
 */
using System;

namespace GemBox.Spreadsheet
{
	internal class SpreadsheetProgressTracker : ProgressTracker
	{
		readonly EventHandler<OperationProgressChangedEventArgs> progressChanged;

		public SpreadsheetProgressTracker(EventHandler<OperationProgressChangedEventArgs> progressChanged, object sender, object userState, int initialTaskCount = 0)
			: base(progressChanged != null, sender, userState, initialTaskCount)
		{
			this.progressChanged = progressChanged;
		}

		/// <summary>
		/// The handler may set IsCancellationRequested on the args, and that value is copied out
		/// after the call returns.
		/// </summary>
		protected override void ReportProgressChanged(int percentageProgress, out bool cancellationRequested)
		{
			var e = new OperationProgressChangedEventArgs(percentageProgress, this.userState);
			this.progressChanged(this.sender, e);
			cancellationRequested = e.IsCancellationRequested;
		}
	}
}
