/*
 * Turns a data flow task on or off. The task is named by DataFlowID, and IsActive is the state it
 * should take.
 */
using Contracts.Data;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Events.DataFlows
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DataContract]
	public class SetDataFlowTaskIsActiveEventData : EventData
	{
		/// <summary>
		/// the new dataflow configuration data
		/// </summary>
		[DataMember]
		public EntityID DataFlowID { get; set; }

		/// <summary>
		/// Gives the active state the task should take: true turns it on, false turns it off.
		/// </summary>
		[DataMember]
		public bool IsActive { get; set; }
	}
}
