/*
 * None (0) is the default; TaskProgress (1) names the task progress field.
 */
namespace Contracts.Data
{
    public enum ValueField
    {
        None = 0,
        TaskProgress = 1
    }
}
