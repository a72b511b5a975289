/*
 * Looks up attribute definitions and values by EntityID, and contacts by name or email.
 */
using Contracts.Data;

namespace Contracts.ServiceContracts
{
    public interface IAttributeEntityService
    {
        AttributeInfo GetAttributeInfo(EntityID id);
        AttributeValue GetAttributeValue(EntityID value_id, AttributeType type);
        ContactInfo GetContactInfoByNameOrEmail(string name_or_email);
    }
}
