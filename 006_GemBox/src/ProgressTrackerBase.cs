/*
 * Counts completed work against a running total and hands each rise in whole percent to the
 * subclass's ReportProgress. Setting its out flag cancels the work by throwing
 * OperationCanceledException. While paused, both total increments and completions are dropped, not
 * deferred.
 */
using GemBox;
using System;

internal abstract class ProgressTrackerBase: IProgressTracker
{
	private Int32 lastPercentage = 0;
	private Int64 totalTasks;
	private Int64 completedTasks = 0;
	/// <summary>
	/// Resume restores this from isTrackingEnabled, so a tracker built with tracking off stays off.
	/// </summary>
	private Boolean isTracking;

	private readonly Boolean isTrackingEnabled;
	protected readonly Object documentModel;
	protected readonly Object guiSynchronizationObject;

	public ProgressTrackerBase(Boolean enableTracking, Object documentModel, Object guiSynchronizationObject, Int32 totalTasks = 0)
	{
		this.isTrackingEnabled = enableTracking;
		this.isTracking = enableTracking;
		this.documentModel = documentModel;
		this.guiSynchronizationObject = guiSynchronizationObject;

		this.totalTasks = totalTasks;
	}

	protected abstract void ReportProgress(Int32 percentageCompleted, out Boolean cancel);

	public void IncrementTotalTasks(Int64 moreTotalTasks)
	{
		if (!this.isTracking)
			return;

		this.totalTasks += moreTotalTasks;
	}

	public void TaskCompleted()
	{
		this.TasksCompleted(1);
	}

	public void TasksCompleted(Int64 justCompletedTasks)
	{
		if (!this.isTracking)
			return;

		this.completedTasks += justCompletedTasks;
		// Truncated toward zero: 3 of 200 tasks gives 1.5, which becomes 1.
		Int32 percentageCompleted = (Int32)((Double)this.completedTasks / this.totalTasks * 100);

		// Reports only on a strict rise, so each whole percentage is reported at most once. If
		// cancellation throws, lastPercentage keeps its old value.
		if (percentageCompleted > this.lastPercentage)
		{
			this.ReportProgress(percentageCompleted, out Boolean cancel);

			if (cancel)
				throw new OperationCanceledException();

			this.lastPercentage = percentageCompleted;
		}
	}

	public void Pause()
	{
		this.isTracking = false;
	}

	public void Resume()
	{
		this.isTracking = this.isTrackingEnabled;
	}

	public void PercentageCompleted(Double percentageCompleted)
	{
		// Adds a share of the total as newly completed tasks rather than setting the progress:
		// 0.25 with a total of 200 adds 50 on top of any earlier completions.
		this.TasksCompleted((Int32)(percentageCompleted * this.totalTasks));
	}

	public void CompleteAllTasks()
	{
		this.TasksCompleted(this.totalTasks - this.completedTasks);
	}
}
