using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Contacts
{
	/// <summary>
	/// Lifts a lock placed by LockUserEventData.
	/// </summary>
	[DataContract]
	public class UnlockUserEventData : EventData
	{
		/// <summary>
		/// The id of the user to unlock
		/// </summary>
		[DataMember]
		public EntityID user_id;
	}
}
