/*
 * Serializable report format with an id, a name and an extension. ToString returns the name, so
 * bound lists display the name directly.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class SimpleReportFormat
    {
        [DataMember]
        public EntityID format_id;

        [DataMember]
        public string name;

        [DataMember]
        public string extension;

        [DataMember]
        public bool is_system;

        public override string ToString()
        {
            return name;
        }
    }
}
