/*
 * Copies a TD project at a given source version to a target that may or may not be a project, with
 * attributes, an optional new name, a template option and a customisation mode.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.TDProjects
{
    [DataContract]
    public class CopyTDProjectEventData : EventData
    {
        [DataMember]
        public EntityID td_project_id;
        [DataMember]
        public EntityID target_id;
        [DataMember]
        public bool target_is_project;
        [DataMember]
        public List<AttributeInfo> attribs;
        [DataMember]
        public int source_project_version;
        [DataMember]
        public string new_name = "";
        [DataMember]
        public bool create_new_from_template;
        [DataMember]
        public TDCustomisationMode? customisation_mode;
    }

}
