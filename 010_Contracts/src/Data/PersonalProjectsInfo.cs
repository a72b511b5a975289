using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data {
	/// <summary>
	/// Details specific to a users personal projects
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DataContract]
	public class PersonalProjectsInfo {
		/// <summary>
		/// The number of users with personal projects
		/// </summary>
		[DataMember] public int users_with_personal_projects;
		/// <summary>
		/// The number of users without personal projects
		/// </summary>
		[DataMember] public int users_without_personal_projects;
	}
}
