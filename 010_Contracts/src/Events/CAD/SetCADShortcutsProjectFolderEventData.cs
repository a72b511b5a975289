using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.CAD
{
	/// <summary>
	/// It is used to set or clear the project folder for a drawing's shortcuts
	/// </summary>
	[DataContract]
	public class SetCADShortcutsProjectFolderEventData : EventData
	{
		/// <summary>
		/// The drawing whose shortcuts are affected.
		/// </summary>
		[DataMember]
		public EntityID referencing_file_id;

		/// <summary>
		/// Target project folder for the drawing's shortcuts; the summary also covers clearing it.
		/// </summary>
		[DataMember]
		public EntityID shortcuts_proj_folder_id;
	}
}
