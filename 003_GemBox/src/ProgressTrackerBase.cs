/*
 * Tracks progress as completed over total tasks and turns it into a whole percentage. Each time
 * that percentage rises above the last reported one, the subclass's ShouldCancel is asked, and a
 * cancel request throws OperationCanceledException. Pause stops all counting, and Resume restarts
 * it only if the tracker was enabled.
 */
using System;
using GemBox;

/// <summary>
/// Represents a progression tracker.
/// </summary>
internal abstract class ProgressTrackerBase
	: IProgressTracker
{
	private long totalTasks;
	private long tasksCompleted;
	private int lastReportedPercentage;
	private bool isRunning;

	/// <summary>
	/// Gets a value indicating whether the progression tracker is capable of running.
	/// </summary>
	private readonly bool enabled;

	protected readonly object sourceObject;

	protected readonly object targetObject;

	protected abstract void ShouldCancel(int percentage, out bool isCancelRequested);

	public ProgressTrackerBase(bool enabled, object sourceObject, object targetObject, int totalTasks = 0)
	{
		// A tracker created disabled never counts, and Resume cannot start it.
		this.isRunning = this.enabled = enabled;
		this.sourceObject = sourceObject;
		this.targetObject = targetObject;
		this.totalTasks = totalTasks;
	}

	public void IncrementTotalTasks(long additionalTasks)
	{
		if (!this.isRunning) return;

		this.totalTasks += additionalTasks;
	}

	public void TaskCompleted()
	{
		TasksCompleted(1);
	}

	public void TasksCompleted(long completed)
	{
		if (!this.isRunning) return;

		this.tasksCompleted += completed;

		// The percentage is truncated: 3 of 8 tasks gives 37.5, which is reported as 37.
		int currentPercentage = (int)((double)this.tasksCompleted / (double)totalTasks * 100);
		if (currentPercentage > this.lastReportedPercentage)
		{
			bool isCancelRequested;
			ShouldCancel(currentPercentage, out isCancelRequested);
			if (isCancelRequested)
				throw new OperationCanceledException();

			// This is updated only after the subclass declines to cancel, so repeated calls within
			// the same whole percent skip ShouldCancel.
			this.lastReportedPercentage = currentPercentage;
		}
	}

	public void Pause()
	{
		this.isRunning = false;
	}

	public void Resume()
	{
		this.isRunning = this.enabled;
	}

	public void PercentageCompleted(double percentage)
	{
		// The fraction becomes a task count that is added to the completed count rather than
		// assigned: 0.25 with 200 total adds 50.
		TasksCompleted((int)(percentage * this.totalTasks));
	}

	public void CompleteAllTasks()
	{
		TasksCompleted(this.totalTasks - this.tasksCompleted);
	}
}
