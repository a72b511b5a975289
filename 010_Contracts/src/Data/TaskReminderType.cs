/*
 * A task reminder is timed from either its start or due date.
 */
namespace Contracts.Data {
    public enum TaskReminderType {
        RemindRelativeToStartDate,
        RemindRelativeToDueDate
    }
}
