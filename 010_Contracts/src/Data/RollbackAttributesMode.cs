/*
 * Rollback handling of attributes: none, remove added ones, or keep added ones.
 */
namespace Contracts.Data
{
    public enum RollbackAttributesMode
    {
        None,
        RemoveAddedAttributes,
        KeepAddedAttributes
    }
}
