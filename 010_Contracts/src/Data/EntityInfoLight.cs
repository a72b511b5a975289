/*
 * Light description of a folder, project or file: its entity type, id, display name and a path.
 * Each typed constructor copies the id and name from its source and records the matching
 * EntityType.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class EntityInfoLight
    {
        [DataMember]
        public EntityType entity_type;

        [DataMember]
        public string path;

        [DataMember]
        public string item_name;

        [DataMember]
        public EntityID entity_id;

        /// <summary>
        /// The path is taken as given and not derived from the folder, and the folder must not be
        /// null.
        /// </summary>
        public EntityInfoLight(ProjectFolder folder, string path)
        {
            entity_type = EntityType.Folder;
            entity_id = folder.id;
            item_name = folder.folder_name;
            this.path = path;
        }

        public EntityInfoLight(TDProjectInfo tdproject, string path)
        {
            entity_type = EntityType.TDProject;
            entity_id = tdproject.id;
            item_name = tdproject.name;
            this.path = path;
        }

        public EntityInfoLight(BasicFileInfo file, string path)
        {
            entity_type = EntityType.File;
            entity_id = file.id;
            item_name = file.name;
            this.path = path;
        }

        /// <summary>
        /// Leaves every field null or at its default, including entity_type.
        /// </summary>
        public EntityInfoLight()
        {
        }
    }
}
