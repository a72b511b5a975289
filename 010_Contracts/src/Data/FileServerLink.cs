/*
 * Serializable record naming a server by id and name, with an integer metric not interpreted here.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class FileServerLink
    {
        [DataMember]
        public int metric;

        [DataMember]
        public int id;

        [DataMember]
        public string server_name;
    }
}
