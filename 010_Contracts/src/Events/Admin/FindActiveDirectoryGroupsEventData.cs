/*
 * Event data carrying the search string for a directory group lookup.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class FindActiveDirectoryGroupsEventData : EventData
	{
		[DataMember]
		public string search_string;

        public FindActiveDirectoryGroupsEventData() { }
    }
}
