/*
 * Models what a read-only web user may reach, layered from a bare access grant (user ID, denied
 * flag, optional expiry) up to grants tied to an entity and then to a job or folder with its
 * display name. Constructors at each level copy fields down from the level below, and a static
 * helper turns a dictionary of bare grants into entity-bound ones. HasAccessAtTime is the single
 * access check: a grant counts only when it is not denied and not expired.
 * ReadOnlyWebUserAccessEntities collects job and folder grants, and the update payload names
 * entities to remove by ID and type and grants to change in full.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data.Converters;
using Newtonsoft.Json;

namespace Contracts.Data {
	[DataContract]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class ReadOnlyWebUserAccessInfo : ReadOnlyWebUserAccessEntityInfo {
		public ReadOnlyWebUserAccessInfo() : base() { }

		/// <summary>
		/// Starts the grant allowed and open-ended (IsDenied false, Expiry null); EntityID and
		/// EntityType stay unset.
		/// </summary>
		public ReadOnlyWebUserAccessInfo(EntityID user_id, string name, string email, bool is_single_signon) {
			ID = user_id;
			Name = name;
			Email = email;
			IsSingleSignOn = is_single_signon;
			IsDenied = false;
			Expiry = default(DateTime?);
		}

		/// <summary>
		/// The null-conditionals let a null ContactInfo produce a grant with null ID, name and
		/// email.
		/// </summary>
		public ReadOnlyWebUserAccessInfo(ContactInfo info)
			: this(info?.id, info?.FullName, info?.email, false) { }

		/// <summary>
		/// Reuses the ContactInfo constructor, then overwrites IsSingleSignOn; a null info ends
		/// with false.
		/// </summary>
		public ReadOnlyWebUserAccessInfo(ReadOnlyWebUserInfo info) : this(info?.contact_info) {
			IsSingleSignOn = info?.IsSingleSignOn ?? false;
		}

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Email { get; set; }

		[DataMember]
		[Obsolete("This property should not be used. Use LoginType property of UserInfo")]
		public bool IsSingleSignOn { get; set; }
	}

	[DataContract]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class ReadOnlyWebUserAccessEntityInfo : ReadOnlyWebUserAccessItem {
		public ReadOnlyWebUserAccessEntityInfo() : base() { }

		public ReadOnlyWebUserAccessEntityInfo(EntityID id, bool is_denied, DateTime? expiry,
											   EntityID entity_id, EntityType entity_type) : base(id, is_denied, expiry) {
			EntityID = entity_id;
			EntityType = entity_type;
		}

		/// <summary>
		/// A null access_item returns early, leaving every property at its default, including
		/// EntityID and EntityType, so the passed entity_id is ignored.
		/// </summary>
		public ReadOnlyWebUserAccessEntityInfo(EntityID entity_id, EntityType entity_type, ReadOnlyWebUserAccessItem access_item) {
			if (access_item == null)
				return;

			ID = access_item.ID;
			IsDenied = access_item.IsDenied;
			Expiry = access_item.Expiry;
			EntityID = entity_id;
			EntityType = entity_type;
		}

		[DataMember]
		public EntityID EntityID { get; set; }

		[DataMember]
		public EntityType EntityType { get; set; }

		/// <summary>
		/// Each key is a freshly built object and neither this class nor its base overrides Equals,
		/// so Add never meets a duplicate key; the bool values are carried over unchanged.
		/// </summary>
		public static IDictionary<ReadOnlyWebUserAccessEntityInfo, bool> ConvertFromReadOnlyWebUserAccessItemDictionary
			(EntityID entity_id, EntityType entity_type, IDictionary<ReadOnlyWebUserAccessItem, bool> access_items) {
			var entity_details = new Dictionary<ReadOnlyWebUserAccessEntityInfo, bool>();
			foreach (var item in access_items)
				entity_details.Add(new ReadOnlyWebUserAccessEntityInfo(entity_id, entity_type, item.Key), item.Value);
			return entity_details;
		}
	}

	[DataContract]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[JsonConverter(typeof(ReadOnlyWebUserAccessItemJsonConverter))]
	public class ReadOnlyWebUserAccessItem {
		public ReadOnlyWebUserAccessItem() { }

		public ReadOnlyWebUserAccessItem(EntityID id, bool is_denied, DateTime? expiry) {
			ID = id;
			IsDenied = is_denied;
			Expiry = expiry;
		}

		[DataMember]
		public EntityID ID { get; set; }

		[DataMember]
		public bool IsDenied { get; set; }

		[DataMember]
		public DateTime? Expiry { get; set; }

		/// <summary>
		/// Denied always loses. Otherwise access holds when Expiry is null or strictly later than
		/// access_time: with Expiry 10:00, 09:59 gives true and 10:00 gives false.
		/// </summary>
		public bool HasAccessAtTime(DateTime access_time) {
			if (!IsDenied)
				return Expiry == null || Expiry > access_time;
			return false;
		}

		public bool HasCurrentAccess() {
			// Compares against UtcNow, and DateTime comparison ignores Kind, so Expiry must be
			// stored in UTC for this to be right.
			return this.HasAccessAtTime(DateTime.UtcNow);
		}

		/// <summary>
		/// Not a DataMember, so DataContract serialization leaves JobPath and FolderPath out.
		/// </summary>
		public string JobPath { get; set; }

		public string FolderPath { get; set; }
	}
	[DataContract]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class ReadOnlyWebUserAccessEntities {
		/// <summary>
		/// Both lists start empty and have private setters, so callers add to them instead of
		/// replacing them.
		/// </summary>
		public ReadOnlyWebUserAccessEntities() {
			JobAccessInfos = new List<ReadOnlyWebUserJobAccessItem>();
			FolderAccessInfos = new List<ReadOnlyWebUserFolderAccessItem>();
		}

		[DataMember]
		public List<ReadOnlyWebUserJobAccessItem> JobAccessInfos { get; private set; }

		[DataMember]
		public List<ReadOnlyWebUserFolderAccessItem> FolderAccessInfos { get; private set; }
	}

	[DataContract]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public abstract class ReadOnlyWebUserEntityAccessItem : ReadOnlyWebUserAccessEntityInfo {
		public ReadOnlyWebUserEntityAccessItem() : base() { }

		/// <summary>
		/// Copies every grant field from entity_info; unlike the copying constructor above, there
		/// is no null check.
		/// </summary>
		public ReadOnlyWebUserEntityAccessItem(ReadOnlyWebUserAccessEntityInfo entity_info) {
			EntityID = entity_info.EntityID;
			EntityType = entity_info.EntityType;
			ID = entity_info.ID;
			IsDenied = entity_info.IsDenied;
			Expiry = entity_info.Expiry;
		}

		[DataMember]
		public virtual string DisplayName { get; protected set; }
	}

	[DataContract]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class ReadOnlyWebUserJobAccessItem : ReadOnlyWebUserEntityAccessItem {
		public ReadOnlyWebUserJobAccessItem() : base() { }

		public ReadOnlyWebUserJobAccessItem(ReadOnlyWebUserAccessEntityInfo entity_info, ProjectInfo project_info)
			: base(entity_info) {
			ProjectInfo = project_info;
		}

		/// <summary>
		/// Builds a grant from the project alone: ID is the user, and IsDenied false with a null
		/// Expiry makes it current access.
		/// </summary>
		public ReadOnlyWebUserJobAccessItem(ProjectInfo project_info, EntityID user_id) {
			ProjectInfo = project_info;
			EntityID = project_info.id;
			EntityType = EntityType.Project;
			ID = user_id;
		}

		[DataMember]
		public ProjectInfo ProjectInfo { get; set; }

		/// <summary>
		/// Reads through ProjectInfo, so it must be set before DisplayName is read.
		/// </summary>
		public override string DisplayName => this.ProjectInfo.name;
	}
	[DataContract]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class ReadOnlyWebUserFolderAccessItem : ReadOnlyWebUserEntityAccessItem {
		public ReadOnlyWebUserFolderAccessItem() : base() { }

		public ReadOnlyWebUserFolderAccessItem(ReadOnlyWebUserAccessEntityInfo entity_info, ProjectFolder folder_info)
			: base(entity_info) {
			FolderInfo = folder_info;
		}

		public ReadOnlyWebUserFolderAccessItem(ProjectFolder folder_info, EntityID user_id) {
			FolderInfo = folder_info;
			EntityID = folder_info.id;
			EntityType = EntityType.Folder;
			ID = user_id;
		}

		[DataMember]
		public ProjectFolder FolderInfo { get; set; }

		/// <summary>
		/// Same pattern as the job item, using the folder name.
		/// </summary>
		public override string DisplayName => FolderInfo.folder_name;
	}

	[DataContract]
	public class ReadOnlyWebUserEntityAccessUpdateData {
		/// <summary>
		/// Removals are named by EntityIDAndType, whose Equals matches on both ID and type.
		/// </summary>
		[DataMember]
		public IEnumerable<EntityIDAndType> AccessEntitiesToRemove { get; set; }

		[DataMember]
		public IEnumerable<ReadOnlyWebUserAccessEntityInfo> AccessEntitiesToUpdate { get; set; }
	}
}
