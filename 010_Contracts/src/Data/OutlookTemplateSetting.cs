/*
 * Template setting that ties a template type to a folder and a project, with a display path.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class OutlookTemplateSetting
    {
        [DataMember]
        public EntityID id;

        [DataMember]
        public EntityID folder_id;

        [DataMember]
        public string cosmetic_path;

        [DataMember]
        public OutlookTemplateType type;

        [DataMember]
        public EntityID project_id;

    }
}
