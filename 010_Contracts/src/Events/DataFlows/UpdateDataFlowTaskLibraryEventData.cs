using Contracts.Data;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Events.DataFlows
{
	/// <summary>
	/// Member names must stay as they are, because the wire format is keyed on them.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DataContract]
	public class UpdateDataFlowTaskLibraryEventData : EventData
	{
		/// <summary>
		/// The task to update
		/// </summary>
		[DataMember]
		public EntityID task_id { get; set; }

		/// <summary>
		/// The actual task library bytes
		/// </summary>
		[DataMember]
		public byte[] task_bytes { get; set; }
	}
}
