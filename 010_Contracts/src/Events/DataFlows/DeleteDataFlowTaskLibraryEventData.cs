using Contracts.Data;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Events.DataFlows
{
	/// <summary>
	/// Members must keep their names, because the names are the serialized member names.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DataContract]
	public class DeleteDataFlowTaskLibraryEventData : EventData
	{
		/// <summary>
		/// The id of the task to remove the library of
		/// </summary>
		[DataMember]
		public EntityID TaskID { get; set; }
	}
}
