using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Expressions.Properties;

namespace Contracts.Data
{
    [DataContract]
    public class IssuedFileSet : ISynergyEntity
    {
        [DataMember]
        [PropertyExpression("Job", false, ReturnAs = typeof(ProjectInfo))]
        public EntityID project_id { get; set; }

        [DataMember]
        [PropertyExpression("Name", false)]
        public string name { get; set; }

        [DataMember]
        [PropertyExpression("Description", false)]
        public string description { get; set; }

        [DataMember]
        [PropertyExpression("CreatedBy", false, ReturnAs = typeof(ContactInfo))]
        public ContactInfo created_by { get; set; }

        [DataMember]
        [PropertyExpression("CreatedDate", false)]
        public DateTime created_date_utc { get; set; }
        
        /// <summary>
        /// stores all the details requried to make a new issue structure when this file set is updated.
        /// This mitigates changes to the structure, or entities within that structure switching projects, which means we
        /// *have* to hit the database every time we want to update the file set - we only store the folder root we started in
        /// </summary>
        [DataMember] public IssueStructure structure_root { get; set; }

        /// <summary>
        /// Plain field, unlike its neighbours, but still serialised because it has DataMember.
        /// </summary>
        [DataMember] public bool add_all_referenced_files;

        [DataMember] public bool has_issues { get; set; }

        /// <summary>
        /// Can be null when the data holds no versions.
        /// </summary>
        [DataMember] public List<IssuedFileSetVersion> versions;

        [DataMember]
        [PropertyExpression("FileSetType", false, ReturnAs = typeof(IssuedFileSetType))]
        public EntityID type_id { get; set; }

        /// <summary>
        /// The constructor sets this to 1; it is separate from the versions list and is not derived
        /// from it.
        /// </summary>
        [DataMember]
        [PropertyExpression("Version", false)]
        public int set_version { get; set; }

        [DataMember]
        public EntityID id { get; set; }

        public IssuedFileSet()
        {
            this.set_version = 1;
        }

        public EntityType Type
        {
            get
            {
                return EntityType.FileSet;
            }
        }

        public override string ToString()
        {
            return this.name;
        }
    }

    /// <summary>
    /// Holds only the root and its type, so the full structure has to be rebuilt from the database.
    /// </summary>
    [DataContract]
    public class IssueStructure
    {
        /// <summary>
        /// Where we started descending from
        /// </summary>
        [DataMember] public EntityID root_id;

        /// <summary>
        /// The type of the item that was the root - may be an issuable type, so we need to know what it actually is that was selected
        /// when we created this issue set
        /// </summary>
        [DataMember] public EntityType root_type;
    }

    [DataContract]
    public class IssuedFile
    {
        /// <summary>
        /// -1 means no issue has been recorded; the type id uses the same marker.
        /// </summary>
        [DataMember] public long issue_id = -1;
        [DataMember] public string description;
        [DataMember] public int issued_type_id = -1;
        [DataMember] public string issued_type_name = "";
        [DataMember] public ContactInfo issued_by;
        /// <summary>
        /// MinValue means no issue date has been set.
        /// </summary>
        [DataMember] public DateTime issue_date_utc = DateTime.MinValue;
        [DataMember] public List<ContactInfo> issued_contacts = new List<ContactInfo>();
        [DataMember] public EntityID file_change_id;
    }
}
