/// <summary>
/// Turns task counts into whole percentages and reports each rise through the abstract
/// ReportProgress, raising OperationCanceledException when the report asks to cancel. Callers add
/// to the total with IncrementTotalTasks and mark work done with the completion methods; while
/// paused, both are ignored.
/// </summary>
internal abstract class ProgressTrackerBase : GemBox.IProgressTracker {
    private long totalTasks;

    private long completedTasks;

    private int lastPercentage;

    private bool enabled;

    private readonly bool initiallyEnabled;

    protected readonly object tag;

    protected readonly object context;

    public ProgressTrackerBase(bool isEnabled, object tagValue, object contextValue, int initialTotal = 0)
    {
        enabled = (initiallyEnabled = isEnabled);
        tag = tagValue;
        context = contextValue;
        totalTasks = initialTotal;
    }

    public void IncrementTotalTasks(long count)
    {
        if (enabled) {
            totalTasks += count;
        }
    }

    public void TaskCompleted() {
        TasksCompleted(1L);
    }

    public void TasksCompleted(long count)
    {
        if (!enabled) {
            return;
        }
        completedTasks += count;
        // Truncates: 3 of 8 tasks gives 37.5, reported as 37, and later calls report again only
        // once the value passes 37.
        int num = (int)((double)completedTasks / (double)totalTasks * 100.0);
        if (num > lastPercentage) {
            ReportProgress(num, out var cancel);
            if (cancel) {
                // The throw comes before lastPercentage is updated, so the cancelled percentage is
                // not stored.
                throw new System.OperationCanceledException();
            }
            lastPercentage = num;
        }
    }

    public void Pause() {
        enabled = false;
    }

    public void Resume() {
        // Restores the constructor's setting, so a tracker created disabled stays disabled.
        enabled = initiallyEnabled;
    }

    public void PercentageCompleted(double fraction) {
        // Converts a fraction of the total into a task count, so 0.25 of 200 marks 50 tasks done.
        TasksCompleted((int)((double)totalTasks * fraction));
    }

    public void CompleteAllTasks() {
        TasksCompleted(totalTasks - completedTasks);
    }

    protected abstract void ReportProgress(int percentage, out bool cancel);
}
