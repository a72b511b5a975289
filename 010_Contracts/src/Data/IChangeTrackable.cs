/*
 * Contract for types that render themselves as a string for change tracking.
 */
namespace Contracts.Data
{
    public interface IChangeTrackable
    {
        string ToChangeTrackerString();
    }
}
