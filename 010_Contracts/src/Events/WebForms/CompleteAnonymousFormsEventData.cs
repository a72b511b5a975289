using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.WebForms
{
    /// <summary>
    /// Completes anonymous forms on a project, folder or drop. UserID stands in so hidden workflows
    /// can be read.
    /// </summary>
    [DataContract]
    public class CompleteAnonymousFormsEventData : EventData
    {
        /// <summary>
        /// Pseudo user (e.g. an admin's user_id) which can be used to enable the
        /// fetching of information from a stand-in user.  Meaning we can get information
        /// from workflows which are usually hidden for web users (web users do not have to
        /// be explicitly added to a project in order to fill in a form).
        /// </summary>
        [DataMember]
        public EntityID UserID { get; set; }

        /// <summary>
        /// Project, folder or drop to look up the anonymous forms on.
        /// </summary>
        [DataMember]
        public EntityID EntityID { get; set; }

        /// <summary>
        /// The expected entity type.  This is for future proofing.
        /// </summary>
        [DataMember]
        public EntityType EntityType { get; set; }
    }
}
