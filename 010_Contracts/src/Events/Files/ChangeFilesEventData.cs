/*
 * Carries a list of file changes together with a data transfer mode.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
	[DataContract]
	public class ChangeFilesEventData : EventData
	{
		[DataMember]
		public List<ChangeData> files_data;

		[DataMember]
		public DataTransferMode mode;

		/// <summary>
		/// Defaults to -1 only when the object is built in code; deserialized events hold whatever
		/// value was sent.
		/// </summary>
		[DataMember]
		public long zipped_local_event_id = -1;
	}

	/// <summary>
	/// Adds no members of its own, so only its type tells it apart from ChangeFilesEventData.
	/// </summary>
	[DataContract]
	public class ServerOnlyChangeFilesEventData : ChangeFilesEventData
	{
	}
}
