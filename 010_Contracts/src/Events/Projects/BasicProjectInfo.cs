/*
 * Holds a project's editable basic settings as a serializable contract: name, description, a new
 * parent reference, and flags for display, inheritance and delete locking.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Projects
{
	[DataContract]
	public class BasicProjectInfo
	{
		[DataMember]
		public string name;

		[DataMember]
		public string description;

		[DataMember]
		public EntityID new_parent;

		[DataMember]
		public bool parent_changed;

		[DataMember]
		public bool always_display_parent;

		[DataMember]
		public bool inherits_file_naming_rules;

		[DataMember]
		public bool delete_locked;

		/// <summary>
		/// Starts true when the object is created in code, as does inherits_triggers_from_parent.
		/// </summary>
		[DataMember]
		public bool inherit_permissions = true;

		[DataMember]
		public bool inherits_triggers_from_parent = true;
	}
}
