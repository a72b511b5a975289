/*
 * Project breadth: current only, current with children, or system-wide.
 */
namespace Contracts.Data
{
    public enum ProjectScope
    {
        Current,
        CurrentAndChildren,
        SystemWide,
    }
}
