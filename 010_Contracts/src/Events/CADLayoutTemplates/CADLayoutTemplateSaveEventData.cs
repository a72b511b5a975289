/*
 * Saves CAD layout templates in one message, with the templates to add or modify and the ids of
 * templates to delete.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.CADLayoutTemplates
{
    [DataContract]
    public class CADLayoutTemplateSaveEventData : EventData
    {
        [DataMember]
        public List<CADLayoutTemplateInfo> add_or_modified_templates;

        [DataMember]
        public List<EntityID> deleted_template_ids;
    }
}
