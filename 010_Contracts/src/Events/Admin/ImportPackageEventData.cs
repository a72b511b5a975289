/*
 * Describes a package import: which package, the target project, import modifiers, and an optional
 * file store rule set.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class ImportPackageEventData : EventData
	{
		[DataMember]
		public System.Guid package_guid;

		[DataMember]
		public EntityID project_target_id;

		[DataMember]
		public ImportModifiers modifiers;

		/// <summary>
		/// Defaults to -1 when the object is built in code; data contract deserialization runs no
		/// initializers, so a received event holds whatever value was sent.
		/// </summary>
		[DataMember]
		public long file_store_rule_set_id = -1;
	}
}
