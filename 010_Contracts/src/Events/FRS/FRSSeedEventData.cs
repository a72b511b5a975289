/*
 * Carries a seed request's inputs as serializable members: an id, a file path, a connection
 * string, an integer mode and a migrate-all flag.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.FRS
{
    [DataContract]
    public class FRSSeedEventData : EventData
    {
        [DataMember]
        public int frs_id;
        [DataMember]
        public string file_path;
        [DataMember]
        public string frs_connection_string;
        [DataMember]
        public int SeedEventMode;
        [DataMember]
        public bool MigrateAllData;
    }
}
