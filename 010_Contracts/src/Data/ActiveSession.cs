/*
 * Data contract describing one client session: the client GUID, the user, the current job and
 * folder, the license module in use, the client application name and IP, and a GMT offset. Every
 * property is a DataMember, so all of them are serialized.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation( Exclude = true, ApplyToMembers = true )]
    public class ActiveSession
    {
        [DataMember]
        public Guid ClientId { get; set; }

        [DataMember]
        public EntityID CurrentJobId { get; set; }

        [DataMember]
        public EntityID CurrentFolderId { get; set; }

        [DataMember]
        public EntityID UserId { get; set; }

        [DataMember]
        public LicenseModule LicenseModule { get; set; }

        [DataMember]
        public string ClientApp { get; set; }
        
        [DataMember]
        public string ClientIp { get; set; }
        
        [DataMember]
        public double GMTOffset { get; set; }
    }
}
