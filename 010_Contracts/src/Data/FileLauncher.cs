/*
 * Entity describing a file launcher: display name, description, path, file type and arguments,
 * owned by a user id and reporting EntityType.FileLauncher.
 */
using Contracts.Data;
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class FileLauncher : ISynergyEntity
    {
        #region ISynergyEntity Members

        [DataMember]
        public EntityID id { get; set; }
        /// <summary>
        /// LocalId is not a DataMember, so data contract serialization does not carry it.
        /// </summary>
        public long LocalId { get; set; }
        public EntityType Type
        {
            get { return EntityType.FileLauncher; }
        }

        #endregion      

        [DataMember]
        public string cosmetic_name;

        [DataMember]
        public string description;

        [DataMember]
        public string path;

        [DataMember]
        public string file_type;

        [DataMember]
        public string arguments;

        [DataMember]
        public EntityID user_id;
    }
}
