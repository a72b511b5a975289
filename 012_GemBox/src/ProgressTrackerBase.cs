/*
 * Counts completed tasks against a total that can grow and calls ReportProgress only when the
 * whole percentage rises; a cancel request becomes an OperationCanceledException. While paused,
 * all updates are ignored.
 */
using System;

internal abstract class ProgressTrackerBase : GemBox.IProgressTracker
{
    protected readonly object ownerHandle;

    protected readonly object sourceHandle;

    private long totalTasks;

    private long completedTasks;

    private int lastPercentage;

    private bool isEnabled;

    private readonly bool isInitiallyEnabled;

    public ProgressTrackerBase(bool enabled, object owner, object source, int initialTotalTasks = 0)
    {
        this.isEnabled = this.isInitiallyEnabled = enabled;
        this.ownerHandle = owner;
        this.sourceHandle = source;
        this.totalTasks = initialTotalTasks;
    }

    protected abstract void ReportProgress(int percentage, out bool cancel);

    public void IncrementTotalTasks(long count)
    {
        if (!this.isEnabled) return;
        this.totalTasks += count;
    }

    public void TaskCompleted() => this.TasksCompleted(1);

    public void TasksCompleted(long count)
    {
        if (!this.isEnabled) return;
        this.completedTasks += count;
        // Truncated, so 3 of 8 tasks gives 37.
        var percentage = (int)((double)this.completedTasks / this.totalTasks * 100);
        if (percentage > this.lastPercentage)
        {
            ReportProgress(percentage, out bool cancel);
            // Throwing before lastPercentage is stored means a later call at the same percentage
            // reports again.
            if (cancel) throw new OperationCanceledException();
            this.lastPercentage = percentage;
        }
    }

    public void Pause() => this.isEnabled = false;

    /// <summary>
    /// Restores the constructor setting, so a tracker created disabled stays disabled.
    /// </summary>
    public void Resume() => this.isEnabled = this.isInitiallyEnabled;

    /// <summary>
    /// Adds the fraction of the total as newly completed tasks rather than setting the count: 0.25
    /// of 200 adds 50.
    /// </summary>
    public void PercentageCompleted(double fraction) => this.TasksCompleted((int)(fraction * this.totalTasks));

    public void CompleteAllTasks() => this.TasksCompleted(this.totalTasks - this.completedTasks);
}
