/*
 * Extends a file change record with the file name and a display name.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class FileChangeDetails : FileChangeInfo
    {
        [DataMember]
        public string file_name;

        [DataMember]
        public string display_name;
    }
}
