using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	/// <summary>
	/// One request carries the full edit: server info, links, sync rules and changed settings;
	/// settings keys are unique, so each setting appears at most once.
	/// </summary>
	[DataContract]
	public class EditFileServerEventData : EventData
	{
		[DataMember]
		// This variable is used to transfer all file server related information to the server when a file server is edited.
		public FileServerInfo info;

		[DataMember]
		public List<FileServerLink> links;

		// This variable is used to transfer all file server sync rules to the server when a file server is edited.
		[DataMember]
		public List<FileServerSyncRule> sync_rules;

		// This variable is used to transfer all file server setting to the server when a file server is edited.
		[DataMember]
		public Dictionary<string, string> settings_to_update;


        public EditFileServerEventData() { }
    }
}
