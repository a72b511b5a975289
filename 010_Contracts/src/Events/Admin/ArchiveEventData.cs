using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class ArchiveEventData : EventData
	{
		//package_name is the name of the archive package to be created
		[DataMember]
		public string					archival_package_name = "";
		//package_location is the place or folder to create the archive package on the server 
		[DataMember]
		public string					archival_location = "";
		//archival_time is the date to use as a cut off for recently modified projects.
		//using DateTime.MinValue will result all projects to be used
		[DataMember]
		public DateTime					archival_time;
		/// <summary>
		/// project_ids has no initialiser, so it is null unless set.
		/// </summary>
		[DataMember]
		public List<EntityID>			project_ids;
		/// <summary>
		/// Both flags default true only in code; absent on the wire they deserialise as false.
		/// </summary>
		[DataMember]
		public bool						archive_to_server = true;
		[DataMember]
		public bool						keep_last_version = true;
	}

}
