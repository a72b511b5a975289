/*
 * Builds and carries contact search modes. The helper ORs flag values together, and the event
 * stores the mode as a raw int that the SearchMode property reads back in a range-checked form.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Contacts
{
	public static class SearchModeHelper
	{
		/// <summary>
		/// Starts from None and ORs in one flag for each true argument; with all three arguments
		/// false it returns None.
		/// </summary>
		public static ContactSearchMode GetContactSearchMode(bool users, bool rowu, bool non_user_contacts)
		{
			var search_mode = ContactSearchMode.None;

			if (users)
			{
				search_mode |= ContactSearchMode.StandardUsers;
			}
			if (rowu)
			{
				search_mode |= ContactSearchMode.ReadOnlyWebUsers;
			}
			if (non_user_contacts)
			{
				search_mode |= ContactSearchMode.NonUserContacts;
			}

			return search_mode;
		}
	}

	[DataContract]
	public class SearchContactsEventData : EventData
	{
		[DataMember]
		public SearchQuery query;

		/// <summary>
		/// Stored as an int rather than as the enum and defaults to AllContacts; read it through
		/// SearchMode, which checks the range.
		/// </summary>
		[DataMember]
		public int contact_search_mode = (int)ContactSearchMode.AllContacts;

		[DataMember]
		public bool retrieve_attributes;

		public ContactSearchMode SearchMode
		{
			get
			{
				// A stored value that is at or below None, or above AllContacts, reads back as
				// AllContacts. For example, the None from the helper with all arguments false is
				// read as AllContacts; any value in between is cast as it stands.
				if(contact_search_mode > (int) ContactSearchMode.AllContacts || contact_search_mode <= (int) ContactSearchMode.None)
				{
					return ContactSearchMode.AllContacts;
				}
				return (ContactSearchMode) contact_search_mode;
			}
			set
			{
				// Stores the raw value without checks, so setting None and reading it back gives
				// AllContacts.
				contact_search_mode = (int) value;
			}
		}
	}
}
