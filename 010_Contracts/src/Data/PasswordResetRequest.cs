using System.Runtime.Serialization;

namespace Contracts.Data
{
	/// <summary>
	/// A container class for a password reset request.
	/// </summary>
	[DataContract]
	public class PasswordResetRequest
	{
		/// <summary>
		/// Identifies the user whose password is reset, plus a display name.
		/// </summary>
		[DataMember]
		public EntityID UserId;
		[DataMember]
		public string Name;
	}
}
