/*
 * Event data carrying a list of watch folders together with a template ID.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class EditWatchFoldersEventData : EventData
	{
		[DataMember]
		public List<WatchFolder>	folders;
		[DataMember]
		public EntityID				template_id;

        public EditWatchFoldersEventData() { }
    }
}
