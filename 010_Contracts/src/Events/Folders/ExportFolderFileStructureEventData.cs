/*
 * Names a folder to export, with flags for including every file version and deleted files, and an
 * output directory that starts empty.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Folders
{
    [DataContract]
    public class ExportFolderFileStructureEventData : EventData
    {
        [DataMember] public EntityID folder_id;
        [DataMember] public bool all_file_versions;
        [DataMember] public bool deleted_files;
        [DataMember] public string output_dir = "";
    }
}
