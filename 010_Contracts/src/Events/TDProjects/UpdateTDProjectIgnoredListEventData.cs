/*
 * Carries the sets of file extensions and directory names for a TD project's ignored list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.TDProjects
{
    [DataContract]
    public class UpdateTDProjectIgnoredListEventData : EventData
    {
        [DataMember]
        public HashSet<string> extensions;

        [DataMember]
        public HashSet<string> directories;
    }
}
