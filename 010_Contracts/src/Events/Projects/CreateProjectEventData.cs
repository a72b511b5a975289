/*
 * Carries the data for creating a project. It holds a name, description, parent, attributes,
 * categories, and display and naming flags. It can also name an entity to copy from and hold
 * workflow capture data.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using Contracts.Data;

namespace Contracts.Events.Projects
{
	[DataContract]
	public class CreateProjectEventData : EventData
	{
		[DataMember]
		public string project_name;

		[DataMember]
		public string project_description;

		[DataMember]
		public EntityID parent_project_id;

		[DataMember]
		public AttributeValueCollection attributes;

		[DataMember]
		public bool has_cover_image;

		[DataMember]
		public IEnumerable<EntityID> categories;

		[DataMember]
		public bool always_display_parent;

		[DataMember]
		public bool inherits_file_naming_rules;

		[DataMember]
		public EntityID copy_from_id;

		[DataMember]
		public WorkflowNonAttributeCaptureData capture_data;

		[DataMember]
		public bool delete_locked;

		[DataMember]
		public bool is_personal_project;

		/// <summary>
		/// Starts at -1 when the object is created in code.
		/// </summary>
		[DataMember]
		public long rule_set_id = -1L;

		/// <summary>
		/// Starts true when the object is created in code.
		/// </summary>
		[DataMember]
		public bool inherit_permissions = true;
	}
}
