/*
 * Entity kinds that can be targeted: tasks, jobs, or file check-ins.
 */
namespace Contracts.Data
{
    public enum TargetEntity
    {
        Tasks,
        Jobs,
        FileCheckIns
    }
}
