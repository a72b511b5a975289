/*
 * Defines the data used for user creation. A shared base holds identity, name, login, timezone,
 * password, modules, MFA mode and attribute values. Two subclasses add their own data: one adds
 * group membership and creation flags for standard users, the other adds a project and read-only
 * web user data. All members are data members, so a subclass sends both its own members and the
 * base ones.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Contacts
{
	/// <summary>
	/// Fields shared by both kinds of user creation; it is never sent by itself in the code shown.
	/// </summary>
	[DataContract]
	public class CreateUserEventBaseData : EventData
	{
		[DataMember]
		public EntityID contact_id;

		[DataMember]
		public string identity;

		[DataMember]
		public string email;

		[DataMember]
		public string first_name;

		[DataMember]
		public string last_name;

		[DataMember]
		public EntityID sso_config_id;

		[DataMember]
		public LoginType login_type;

		[DataMember]
		public string timezone;

		[DataMember]
		public string password;

		[DataMember]
		public List<System.Guid> modules;

		[DataMember]
		public MFAMode mfa_mode;

		[DataMember]
		public AttributeValueCollection attrib_values;
	}

	/// <summary>
	/// Adds the groups to join and flags for admin rights, creator roles, sending an email and
	/// creating a job.
	/// </summary>
	[DataContract]
	public class CreateUserEventData : CreateUserEventBaseData
	{
		[DataMember]
		public List<EntityID> groups;

		[DataMember]
		public bool is_sys_admin;

		[DataMember]
		public bool is_contact_company_creator;

		[DataMember]
		public bool is_job_creator;

		[DataMember]
		public bool send_email;

		[DataMember]
		public bool create_job;
	}

	/// <summary>
	/// Adds the project id and the read-only web user data that this kind of user needs.
	/// </summary>
	[DataContract]
	public class CreateReadOnlyWebUserEventData : CreateUserEventBaseData
	{
		[DataMember]
		public EntityID project_id;

		[DataMember]
		public ReadOnlyWebUser read_only_web_user_data;
	}
}
