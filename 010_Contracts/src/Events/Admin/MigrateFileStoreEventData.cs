/*
 * Event data naming source and target file store IDs, both -1 when built in code and not yet set.
 */
using System;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
    [DataContract]
    public class MigrateFileStoreEventData : EventData
    {
        [DataMember]
        public Int64    old_store = -1;
        [DataMember]
        public Int64    new_store = -1;
    }
}
