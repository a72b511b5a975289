/*
 * Carries a folder view profile to set as the default for a project and folder, with flags to
 * update attached items and to clear columns first.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Folders
{
	[DataContract]
	public class UpdateDefaultFolderProfileEventData : EventData
	{
		[DataMember] public EntityID project_id = null;
		[DataMember] public EntityID folder_id = null;
		[DataMember] public FolderViewProfile profile = null;
		[DataMember] public bool update_attached = false;
		[DataMember] public bool clear_columns_first = false;
	} // end of class UpdateDefaultFolderProfileEventData
} // end of namespace Contracts.Events.Folders
