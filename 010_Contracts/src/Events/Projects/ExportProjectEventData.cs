/*
 * Carries the project to export with a password, a package name and a package description, each
 * starting as an empty string.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Projects
{
	public class ExportProjectEventData : EventData
	{
		[DataMember]
		public EntityID project_id;

		[DataMember]
		public string password = "";

		[DataMember]
		public string package_name = "";

		[DataMember]
		public string package_description = "";
	}
}
