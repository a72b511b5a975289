/*
 * Bit flags for which contact kinds a search covers; AllContacts is 7, all three kinds together.
 */
using System;

namespace Contracts.Events.Contacts
{
	[Flags]
    public enum ContactSearchMode
    {
        None            = 0,
		StandardUsers   = 1,
		ReadOnlyWebUsers = 2,
		NonUserContacts = 4,
		AllContacts	= StandardUsers | ReadOnlyWebUsers | NonUserContacts
    }
}
