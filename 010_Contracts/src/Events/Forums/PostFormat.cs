using System.Runtime.Serialization;

namespace Contracts.Events.Forums
{
	/// <summary>
	/// The only member is fixed at 1; 0 is not a defined format.
	/// </summary>
	[DataContract]
	public enum PostFormat
	{
		// If you add more enumeration values here, you need to update 1) the database constraint CK_FORUMMESSAGES_MESSAGEFORMAT,
		// and there are hardcoded checks of '= 1' to indicate simple text in at least:
		//	Bravevia.Epoch.FormManager.cs

		[EnumMember]
		Format_RTF = 1  // No longer used.
	}
}
