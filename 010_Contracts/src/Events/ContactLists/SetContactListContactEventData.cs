/*
 * Changes the membership of one contact list, with separate sequences of contact ids to add and to
 * remove.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.ContactLists
{
    [DataContract]
    public class SetContactListContactEventData  :EventData
    {
        [DataMember]
        public EntityID contact_list_id;
        [DataMember]
        public IEnumerable<EntityID> added_contacts;
        [DataMember]
        public IEnumerable<EntityID> removed_contacts;

    }
}
