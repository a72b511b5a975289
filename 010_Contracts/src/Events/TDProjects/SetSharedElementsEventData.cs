/*
 * Holds sharing changes for one td_project_id: elements to share and unshare, and per-element
 * permissions to add or remove, grouped by entity type. Merge folds another instance into this
 * one, so several changes can travel as one object.
 */
using Contracts.Data;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.TDProjects
{
	[DataContract]
	public class SetSharedElementsEventData : EventData
	{
		[DataMember]
		public Dictionary<TDElement, Dictionary<EntityType, List<EntityID>>> permissions_to_add;

		[DataMember]
		public Dictionary<TDElement, Dictionary<EntityType, List<EntityID>>> permissions_to_remove;

		[DataMember]
		public List<TDElement> share_elements;

		[DataMember]
		public EntityID td_project_id;

		[DataMember]
		public List<EntityID> unshare_elements;

		public void Merge(SetSharedElementsEventData sharing_source_data)
		{
			// Merging with null changes nothing.
			if (sharing_source_data == null)
			{
				return;
			}
			// Both sides must have the same td_project_id, otherwise an Exception is thrown before
			// any member is touched.
			if (sharing_source_data.td_project_id != td_project_id)
			{
				throw (new Exception("Unable to merge share data from mismatching oblazo model projects"));
			}
			// Target lists are created on demand and then appended to, so duplicates from both
			// sides are kept.
			if (sharing_source_data.share_elements != null)
			{
				if (share_elements == null)
				{
					share_elements = new List<TDElement>();
				}
				share_elements.AddRange(sharing_source_data.share_elements);
			}
			if (sharing_source_data.unshare_elements != null)
			{
				if (unshare_elements == null)
				{
					unshare_elements = new List<EntityID>();
				}
				unshare_elements.AddRange(sharing_source_data.unshare_elements);
			}
			if (sharing_source_data.permissions_to_add != null)
			{
				if (permissions_to_add == null)
				{
					permissions_to_add = new Dictionary<TDElement, Dictionary<EntityType, List<EntityID>>>();
				}
				// For each element, the source's inner dictionary replaces any existing entry
				// outright. The inner type maps are not combined. For example, if this object maps
				// element A to users and the source maps A to groups, A ends up with groups only.
				// The inner dictionary object is shared, not copied.
				foreach (KeyValuePair<TDElement, Dictionary<EntityType, List<EntityID>>> element_perms in sharing_source_data.permissions_to_add)
				{
					permissions_to_add[element_perms.Key] = element_perms.Value;
				}
			}
			// Returning here skips only the remove section; the other sections are already done.
			if (sharing_source_data.permissions_to_remove == null)
			{
				return;
			}
			if (permissions_to_remove == null)
			{
				permissions_to_remove = new Dictionary<TDElement, Dictionary<EntityType, List<EntityID>>>();
			}
			foreach (KeyValuePair<TDElement, Dictionary<EntityType, List<EntityID>>> element_perms_remove in sharing_source_data.permissions_to_remove)
			{
				permissions_to_remove[element_perms_remove.Key] = element_perms_remove.Value;
			}
		}
	}
}
