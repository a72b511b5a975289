using Contracts.Data;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Events.DataFlows
{
	/// <summary>
	/// Member names must stay as they are; assembly_name decides whether the upload replaces an
	/// existing task.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DataContract]
	public class AddDataFlowTaskLibraryEventData : EventData
	{
		/// <summary>
		/// The actual task library bytes
		/// </summary>
		[DataMember]
		public byte[] task_bytes { get; set; }

		/// <summary>
		/// If there currently exists a task that shares our assembly name we are considered a "replacement" upload
		/// </summary>
		[DataMember]
		public string assembly_name { get; set; }
	}
}
