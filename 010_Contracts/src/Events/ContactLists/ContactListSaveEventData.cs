/*
 * Carries a single ContactList object to be saved.
 */
using System.Runtime.Serialization;

using Contracts.Data;

namespace Contracts.Events.ContactLists
{
    [DataContract]
    public class ContactListSaveEventData : EventData
    {
        [DataMember]
        public ContactList contact_list;
    }
}
