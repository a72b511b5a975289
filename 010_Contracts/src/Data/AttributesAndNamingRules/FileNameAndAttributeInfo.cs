/*
 * Describes a file being imported: its id, the folder it goes into, its original name, a
 * naming-rules result, a reference id and three separate attribute lists. All of it is exposed to
 * data contract serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data.AttributesAndNamingRules
{
    /// <summary>
    /// Lets code read or replace an entity's id and attribute list without knowing its concrete
    /// type. FileNameAndAttributeInfo meets it through its id and attributes properties.
    /// </summary>
    public interface IHasAttributes
    {
        EntityID id { get; set; }

        List<AttributeInfo> attributes { get; set; }
    }

    [DataContract]
    public class FileNameAndAttributeInfo : IHasAttributes, IImportTarget
    {
        [DataMember]
        public EntityID id { get; set; }

        [DataMember]
        public List<AttributeInfo> attributes { get; set; }

        [DataMember]
        public List<AttributeInfo> ExistingAttributes { get; set; }

        [DataMember]
        public string OriginalName { get; set; }

        [DataMember]
        public EntityID FolderID { get; set; }

        [DataMember]
        public ProcessNamingRulesResult NamingRulesResult { get; set; }

        [DataMember]
        public List<AttributeInfo> ChangeAttributes { get; set; }

        [DataMember]
        public EntityID ReferenceId { get; set; }
    }
}
