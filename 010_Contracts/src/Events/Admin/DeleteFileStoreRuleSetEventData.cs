using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class DeleteFileStoreRuleSetEventData : EventData
	{
		/// <summary>
		/// In objects built in code, -1 marks an unset ID; deserialization skips this initializer,
		/// so a missing member gives 0.
		/// </summary>
		[DataMember]
		public int rule_set_id = -1;
	}
}
