/*
 * Workflow property visibility: Invisible 0, Required 1, Optional 2.
 */
namespace Contracts.Data
{
    public enum WorkflowPropertyType
    {
        Invisible, Required, Optional
    }
}
