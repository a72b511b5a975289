/*
 * Entity contract with a settable id and a read-only entity type.
 */
namespace Contracts.Data
{
    public interface ISynergyEntity
    {
        EntityID id { get; set; }
        EntityType Type { get; }
    }
}
