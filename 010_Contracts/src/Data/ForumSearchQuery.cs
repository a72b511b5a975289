/*
 * Forum-specific search query that extends the base query with body, subject and creator filters,
 * each carried as a data member.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class ForumSearchQuery : SearchQuery
    {
        public ForumSearchQuery()
            : base()
        {
        }

        [DataMember]
        public string body;

        [DataMember]
        public string subject;

        [DataMember]
        public EntityID created_by_id;
	}
}
