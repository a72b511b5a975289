using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Contacts
{
	/// <summary>
	/// Deletes the given user account.
	/// </summary>
	[DataContract]
	public class DeleteUserEventData : EventData
	{
		/// <summary>
		/// The id of the user to delete
		/// </summary>
		[DataMember]
		public EntityID user_id;
	}
}
