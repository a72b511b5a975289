/*
 * A web link target: its name, the linked entity by ID and type, and the job and folder that hold
 * it.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	/// <summary>
	/// A container class for web link
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DataContract]
	public class WebLinkEntity
	{
		[DataMember] public string name;
		[DataMember] public EntityIDAndType entity;

		/// <summary>
		/// job_id and folder_id are set independently of entity.
		/// </summary>
		[DataMember] public EntityID job_id;
		[DataMember] public EntityID folder_id;

		public WebLinkEntity(string name, EntityIDAndType entity, EntityID job_id, EntityID folder_id)
		{
			this.name = name;
			this.entity = entity;
			this.job_id = job_id;
			this.folder_id = folder_id;
		}

		// Needed for web services
		public WebLinkEntity()
		{
		}
	}
}
