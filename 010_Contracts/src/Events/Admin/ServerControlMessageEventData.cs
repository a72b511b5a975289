/*
 * Wraps one ServerControlMessage value to be sent to the server.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class ServerControlMessageEventData : EventData
	{
		[DataMember]
		public ServerControlMessage control_message;
	}
}
