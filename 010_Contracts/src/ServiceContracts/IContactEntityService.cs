/*
 * Contract that looks up one contact's info by its EntityID.
 */
using Contracts.Data;

namespace Contracts.ServiceContracts
{
    public interface IContactEntityService
    {
        ContactInfo GetContactInfo(EntityID contact_id);
    }
}
