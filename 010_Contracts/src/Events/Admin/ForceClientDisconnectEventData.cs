/*
 * Carries a message, together with the list of client session guids that are to be disconnected.
 */
using System.Collections.Generic;
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class ForceClientDisconnectEventData : EventData
	{
		[DataMember]
		public string message;

		[DataMember]
		public List<System.Guid> client_session_ids;
	}
}
