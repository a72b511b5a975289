/*
 * Runs a user search, with the query plus flags for standard users (on by default), read-only web
 * users and attribute retrieval.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Users
{
    [DataContract]
    public class SearchUsersEventData : EventData
    {
        [DataMember]
        public SearchQuery query;

        [DataMember]
        public bool include_standard_users = true;
        
        [DataMember]
        public bool include_read_only_web_users;
        
        [DataMember]
        public bool retrieve_attributes;
    }
}
