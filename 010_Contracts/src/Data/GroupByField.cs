/*
 * Grouping field; None and Assignee both equal 0, so a stored 0 cannot tell them apart.
 */
namespace Contracts.Data
{
    public enum GroupByField
    {
        None = 0,

        Assignee = 0,

        EnumAttribute = 1,

        Date = 2,

        TaskStatus = 3
    }
}
