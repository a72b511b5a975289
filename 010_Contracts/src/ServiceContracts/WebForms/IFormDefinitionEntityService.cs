/*
 * Contract for web form definitions. Each call takes an IDatabase. The set calls write
 * definitions, attachments, attributes, outputs and access from FormDefinitionInfo lists. The get
 * calls read one definition or one form fill by ID.
 */
using System.Collections.Generic;
using Contracts.Data;
using Contracts.Data.WebForms;
using Contracts.Databases;

namespace Contracts.ServiceContracts.WebForms
{
    public interface IFormDefinitionEntityService
    {
        /// <summary>
        /// Takes an owner ID, which AddFormDefinitionAttachments does not.
        /// </summary>
        void SetFormDefinitions(List<FormDefinitionInfo> form_definition_infos, EntityID entity_id, EntityType entity_type, EntityID owner_id, IDatabase db);
        void AddFormDefinitionAttachments(List<FormDefinitionInfo> job_form_definition_infos, EntityID entity_id, EntityType entity_type, IDatabase db);
        void SetFormAttributes(List<FormDefinitionInfo> form_definition_infos, IDatabase db);
        void SetFormOutputs(List<FormDefinitionInfo> form_definition_infos, IDatabase db);
        void SetFormAccess(List<FormDefinitionInfo> form_definition_infos, IDatabase db);
        /// <summary>
        /// Takes FormDefinition objects rather than FormDefinitionInfo, unlike the other set calls.
        /// </summary>
        void SetAttachmentForEntity(List<FormDefinition> form_definitions, EntityID entity_id, EntityType type, IDatabase db);
        FormDefinition GetFormDefinition(EntityID form_id, IDatabase db);
        FormFill GetFormFill(EntityID form_fill_id, IDatabase db);
    }
}
