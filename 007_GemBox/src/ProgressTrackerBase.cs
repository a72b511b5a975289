/// <summary>
/// Counts completed tasks against a running total. Each time the whole-number percentage rises, it
/// asks the derived class through CheckCancellation whether to stop, and throws
/// OperationCanceledException if so. lastPercentage is stored only after that check passes. Pause
/// disables counting, and Resume restores the state given at construction, so a tracker created
/// disabled stays disabled. PercentageCompleted adds a fraction of the total: 0.25 with 200 tasks
/// adds 50 completed tasks.
/// </summary>
abstract class ProgressTrackerBase : GemBox.IProgressTracker
{
    private long totalTasks;
    private long completedTasks;
    private int lastPercentage;
    private bool enabled;
    private readonly bool initiallyEnabled;
    protected readonly object ProgressState;
    protected readonly object CancelState;

    public ProgressTrackerBase(bool enabled, object data, object syncObject, int totalTasks = 0)
    {
        this.enabled = initiallyEnabled = enabled;
        ProgressState = data;
        CancelState = syncObject;
        this.totalTasks = totalTasks;
    }

    public void IncrementTotalTasks(long totalTasks)
    {
        if (!enabled) return;

        this.totalTasks += totalTasks;
    }

    public void TaskCompleted()
    {
        TasksCompleted(1);
    }

    public void TasksCompleted(long tasksCompleted)
    {
        if (!enabled) return;

        completedTasks += tasksCompleted;
        var percentage = (int)((double)completedTasks / totalTasks * 100);
        if (percentage > lastPercentage)
        {
            CheckCancellation(percentage, out var cancel);
            if (cancel) throw new System.OperationCanceledException();
            lastPercentage = percentage;
        }
    }

    public void Pause()
    {
        enabled = false;
    }

    public void Resume()
    {
        enabled = initiallyEnabled;
    }

    public void PercentageCompleted(double percentage)
    {
        TasksCompleted((int)(percentage * totalTasks));
    }

    public void CompleteAllTasks()
    {
        TasksCompleted(totalTasks - completedTasks);
    }

    protected abstract void CheckCancellation(int progress, out bool cancel);
}
