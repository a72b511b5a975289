/*
 * Sort keys for form fill lists: start time, starter, completion time, name.
 */
namespace Contracts.Data.WebForms
{
    public enum FormFillOrderBy
    {
        StartedOn,
        StartedBy,
        CompletedOn,
        Name
    }
}
