/*
 * Declares progress reporting by task counts or by percentage, with pause and resume.
 */
namespace GemBox;

internal interface IProgressTracker
{
    void IncrementTotalTasks(long increment);
    void TaskCompleted();
    void TasksCompleted(long count);
    void PercentageCompleted(double percentage);
    void CompleteAllTasks();
    void Pause();
    void Resume();
}
