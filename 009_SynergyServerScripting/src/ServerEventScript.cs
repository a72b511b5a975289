/*
 * Base class of overridable hooks. Each hook takes the data for one operation plus the database,
 * the acting user_id, an IClient and a client_event_id. Every hook here ignores its arguments and
 * returns new OperationResponse(client_event_id), so a subclass overrides only the hooks it needs
 * and the others keep this default. Hooks come in Before/After pairs whose parameter lists often
 * differ: the Before side tends to receive names, parents or requested data, and the After side an
 * EntityID.
 */
using Contracts.Databases;
using Contracts.Data;
using Contracts.Events;
using Contracts.Responses;
using System.Collections.Generic;
using System.Reflection;
using Contracts.ServiceContracts;

namespace SynergyServerScripting
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ServerEventScript
    {
        /// <summary>
        /// Holds no fields, so an instance carries nothing from one hook call to the next unless a
        /// subclass adds its own state.
        /// </summary>
        public ServerEventScript()
        {                       
        }

        /// <summary>
        /// Receives the CreateProjectEventData, whereas OnAfterProjectCreated receives a
        /// ProjectInfo. An override of this hook works from the event data alone.
        /// </summary>
        public virtual OperationResponse OnBeforeProjectCreated(Contracts.Events.Projects.CreateProjectEventData event_data,
            IDatabase database, EntityID user_id, IClient client, long client_event_id)
        {
            // Each default builds its response from client_event_id alone, passing the caller's id
            // through unchanged. Every other hook in the class repeats this pattern.
            return new OperationResponse(client_event_id);
        }

        /// <summary>
        /// Unlike its Before counterpart this hook gets a full ProjectInfo. Like every hook here,
        /// it ignores all of its arguments unless overridden.
        /// </summary>
        public virtual OperationResponse OnAfterProjectCreated(ProjectInfo project_info, IDatabase database, 
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        /// <summary>
        /// The two to-do hooks and the two edit hooks share one signature built around a TaskItem,
        /// so a subclass can route all four through one helper.
        /// </summary>
        public virtual OperationResponse OnBeforeCreateToDoItem(TaskItem item, IDatabase database, 
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }
            

        public virtual OperationResponse OnAfterCreateToDoItem(TaskItem item, IDatabase database, 
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnBeforeEditTaskItem(TaskItem item, IDatabase database, 
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        } 
        
        public virtual OperationResponse OnAfterEditTaskItem(TaskItem item, IDatabase database, 
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        /// <summary>
        /// The Before side gets the file as a string plus the target folder_id. OnAfterFileAdd
        /// instead gets an EntityID for the file, so only the After hook has a file id to work
        /// with.
        /// </summary>
        public virtual OperationResponse OnBeforeFileAdd(string file, EntityID folder_id, FileChangeData change_data, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterFileAdd(EntityID file_id, FileChangeData change_data, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }


        /// <summary>
        /// uploading_file reaches both check-in hooks with the same FileChangeData, so an override
        /// on either side can branch on the flag.
        /// </summary>
        public virtual OperationResponse OnBeforeFileCheckIn(EntityID file_id, bool uploading_file, FileChangeData change_data,
            IDatabase database, EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }
        
        public virtual OperationResponse OnAfterFileCheckIn(EntityID file_id, bool uploading_file, FileChangeData change_data,
            IDatabase database, EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }     


        /// <summary>
        /// The delete, move and copy hooks all take a file_id, a FileChangeData and the usual
        /// context. Their signatures are identical, so they differ only by name.
        /// </summary>
        public virtual OperationResponse OnBeforeFileDelete(EntityID file_id, FileChangeData change_data, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterFileDelete(EntityID file_id, FileChangeData change_data, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnBeforeFileMove(EntityID file_id, FileChangeData change_data, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterFileMove(EntityID file_id, FileChangeData change_data, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnBeforeFileCopy(EntityID file_id, FileChangeData change_data, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterFileCopy(EntityID file_id, FileChangeData change_data, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        /// <summary>
        /// The purge hooks take no FileChangeData, unlike the delete, move and copy hooks, so an
        /// override has only the file_id and the context.
        /// </summary>
        public virtual OperationResponse OnBeforeFilePurge(EntityID file_id, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterFilePurge(EntityID file_id, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        /// <summary>
        /// parent_is_folder qualifies parent_id, and extensions arrives as a list of strings.
        /// OnAfterFolderAdded receives the same list type together with the new folder_id.
        /// </summary>
        public virtual OperationResponse OnBeforeFolderAdded(string folder_name, EntityID parent_id, bool parent_is_folder,
            List<string> extensions, IDatabase database, EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterFolderAdded(EntityID folder_id, List<string> extensions, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        /// <summary>
        /// The two folder-deleted hooks name their database parameter db rather than database.
        /// OnAfterFolderDeleted gets old_folder_id with parent_project_id, parent_folder_id and
        /// folder_name as separate values.
        /// </summary>
        public virtual OperationResponse OnBeforeFolderDeleted(EntityID folder_id, IDatabase db, EntityID user_id, IClient client,
            long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterFolderDeleted(EntityID old_folder_id, EntityID parent_project_id, 
            EntityID parent_folder_id, string folder_name, IDatabase db, EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        /// <summary>
        /// Managed-folder deletion has its own pair, separate from the folder deletion hooks above,
        /// so overriding one pair leaves the other at its default.
        /// </summary>
        public virtual OperationResponse OnBeforeManagedFolderDeleted(EntityID folder_id, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterManagedFolderDeleted(EntityID folder_id, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        /// <summary>
        /// The file checkout hooks carry only file_id and the context, with no FileChangeData,
        /// unlike the check-in hooks.
        /// </summary>
        public virtual OperationResponse OnBeforeFileCheckedout(EntityID file_id, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterFileCheckedout(EntityID file_id, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        /// <summary>
        /// The attribute-change hooks for folders, projects and TD projects all pass the entity id
        /// with an AttributeValueCollection. An override can read the attributes the same way for
        /// each kind of entity.
        /// </summary>
        public virtual OperationResponse OnBeforeFolderAttributeChange(EntityID folder_id, AttributeValueCollection attributes, 
            IDatabase database, EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterFolderAttributeChange(EntityID folder_id, AttributeValueCollection attributes, 
            IDatabase database, EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnBeforeProjectAttributeChange(EntityID project_id, AttributeValueCollection attributes, 
            IDatabase database, EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterProjectAttributeChange(EntityID project_id, AttributeValueCollection attributes, 
            IDatabase database, EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }
       
        /// <summary>
        /// The project edit hooks carry no description of the change, only project_id and the
        /// context, with the database again named db.
        /// </summary>
        public virtual OperationResponse OnBeforeProjectEdited(EntityID project_id, IDatabase db,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterProjectEdited(EntityID project_id, IDatabase db,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }


        public virtual OperationResponse OnBeforeTDProjectAttributeChange(EntityID td_project_id,
            AttributeValueCollection attributes, IDatabase database, 
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterTDProjectAttributeChange(EntityID td_project_id, 
            AttributeValueCollection attributes, IDatabase database, 
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        /// <summary>
        /// The TD project check-out and check-in hooks take only td_project_id and the context.
        /// Their Before and After halves are declared apart, which has no effect on how they are
        /// called.
        /// </summary>
        public virtual OperationResponse OnBeforeTDProjectCheckedOut(EntityID td_project_id, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnBeforeTDProjectCheckedIn(EntityID td_project_id, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        /// <summary>
        /// OnBeforeTDProjectCreated receives name, parent_id, parent_is_folder, a TDProjectVersion
        /// and a list of AttributeInfo. OnAfterTDProjectCreated gets only td_project_id.
        /// </summary>
        public virtual OperationResponse OnBeforeTDProjectCreated(string name, EntityID parent_id, bool parent_is_folder,
            TDProjectVersion version, List<AttributeInfo> attribs, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterTDProjectCreated(EntityID td_project_id, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterTDProjectCheckedIn(EntityID td_project_id, IDatabase database, 
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterTDProjectCheckedOut(EntityID td_project_id, IDatabase database, 
            EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        /// <summary>
        /// The four folder check-out and check-in hooks pass only folder_id and the context. Each
        /// default returns the plain response built from client_event_id.
        /// </summary>
        public virtual OperationResponse OnBeforeFolderCheckedOut(EntityID folder_id, IDatabase database, EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnBeforeFolderCheckedIn(EntityID folder_id, IDatabase database, EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterFolderCheckedIn(EntityID folder_id, IDatabase database, EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }

        public virtual OperationResponse OnAfterFolderCheckedOut(EntityID folder_id, IDatabase database, EntityID user_id, IClient client, long client_event_id)
        {
            return new OperationResponse(client_event_id);
        }
    }
}
