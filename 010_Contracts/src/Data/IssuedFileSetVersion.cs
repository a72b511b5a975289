using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// Represents a specific "point in time" view of all files that are a part of an issue set revision, and all issues created for it
    /// </summary>
    [DataContract]
    public class IssuedFileSetVersion
    {
        /// <summary>
        /// Our files that are a part of this revision
        /// </summary>
        [DataMember]
        public List<FileInfo> files;

        /// <summary>
        /// A collection of added dates for files in this revision, because the revision data itself doesn't haver it.
        /// </summary>
        [DataMember] public Dictionary<EntityID, DateTime> added_dates = new Dictionary<EntityID, DateTime>();

        /// <summary>
        /// All of the issues issued on this file set, and associated with this revision version
        /// </summary>
        [DataMember]
        public List<IssuedFileSetIssueDetails> issues;

        /// <summary>
        /// Starts at 1, matching the initial set_version on IssuedFileSet.
        /// </summary>
        [DataMember]
        public int version = 1;
    }
}
