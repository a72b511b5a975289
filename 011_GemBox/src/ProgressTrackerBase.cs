/*
 * Counts completed against total tasks and passes the subclass an integer percentage each time it
 * rises; a cancel reply throws OperationCanceledException. Pause stops counting, and Resume
 * restores the tracking choice made in the constructor.
 */
using System;

internal abstract class ProgressTrackerBase : GemBox.IProgressTracker
{
    private long totalTasks;
    private long completedTasks;
    private int lastPercent = 0;
    private bool tracking;

    private readonly bool trackingEnabled;
    protected readonly object progressContext;
    protected readonly object progressLabel;

    protected abstract void ReportProgress(int p, out bool cancel);

    public ProgressTrackerBase(bool track, object trackingSender, object cancellationSender, int total = 0)
    {
        tracking = trackingEnabled = track;
        progressContext = trackingSender;
        progressLabel = cancellationSender;

        totalTasks = total;
    }

    public void IncrementTotalTasks(long tasks)
    {
        if (!tracking)
        {
            return;
        }

        totalTasks += tasks;
    }

    public void TaskCompleted() => TasksCompleted(1);

    public void TasksCompleted(long tasks)
    {
        if (!tracking)
        {
            return;
        }

        completedTasks += tasks;

        // E.g. 3 of 8 tasks gives 37.5, truncated to 37.
        int percentCompleted = (int)(((double)completedTasks / (double)totalTasks) * 100);

        // Only a strictly higher percentage is reported, so calls that stay within the same
        // percent are silent.
        if (percentCompleted > lastPercent)
        {
            ReportProgress(percentCompleted, out bool cancel);

            if (cancel)
            {
                throw new OperationCanceledException();
            }

            lastPercent = percentCompleted;
        }
    }

    public void Pause() => tracking = false;

    public void Resume() => tracking = trackingEnabled;

    /// <summary>
    /// Adds the given fraction of the total as completed tasks rather than setting it, e.g. 0.25 of
    /// 200 adds 50.
    /// </summary>
    public void PercentageCompleted(double percentage) => TasksCompleted((int)(percentage * totalTasks));

    /// <summary>
    /// Marks every remaining task as completed.
    /// </summary>
    public void CompleteAllTasks() => TasksCompleted(totalTasks - completedTasks);
}
