using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Contacts
{
	/// <summary>
	/// Blocks the given user from signing in.
	/// </summary>
	[DataContract]
	public class LockUserEventData : EventData
	{
		/// <summary>
		/// The id of the user to lock
		/// </summary>
		[DataMember]
		public EntityID user_id;
	}
}
