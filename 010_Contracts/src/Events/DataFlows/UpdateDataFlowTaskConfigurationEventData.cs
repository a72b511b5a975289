using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;
using Contracts.Data.DataFlows;

namespace Contracts.Events.DataFlows
{
	/// <summary>
	/// Profiles are sent as separate added, edited and deleted lists, so the receiver applies only
	/// the differences.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DataContract]
	public class UpdateDataFlowTaskConfigurationEventData : EventData
	{
		/// <summary>
		/// The id of the dataflow task
		/// </summary>
		[DataMember]
		public EntityID task_id;

		/// <summary>
		/// The error behaviour
		/// </summary>
		[DataMember]
		public DataFlowErrorBehaviour error_behaviour;

		/// <summary>
		/// The name that will display in the UI
		/// </summary>
		[DataMember]
		public string cosmetic_name;

		/// <summary>
		/// The "simple" custom fields for the task
		/// </summary>
		[DataMember]
		public List<DataFlowCustomField> custom_fields;

		/// <summary>
		/// Added profiles
		/// </summary>
		[DataMember]
		public List<DataFlowConfigurationItem> added_profiles;

		/// <summary>
		/// Deleted profiles
		/// </summary>
		[DataMember]
		public List<EntityID> deleted_profiles;

		/// <summary>
		/// Edited profiles
		/// </summary>
		[DataMember]
		public List<DataFlowConfigurationItem> edited_profiles;

		/// <summary>
		/// Type of blank attribute output
		/// </summary>
		[DataMember]
		public BlankAttributeOutputType blank_attribute_type;
	}
}
