/*
 * Import target contract exposing only a settable entity identifier.
 */
namespace Contracts.Data
{
    public interface IImportTarget
    {
        EntityID id { get; set; }
    }
}
