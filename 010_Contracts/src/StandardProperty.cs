/*
 * Looks up named standard fields on attribute values, so callers can read an address line, a
 * contact's email or a company's name from a property string. GetStandardProperty dispatches on
 * the value's runtime type to one of three private lookups. Each lookup compares the name
 * case-insensitively under the current culture and returns false for unknown names.
 * GetStandardProperties lists the canonical names per attribute type, while the lookups also
 * accept aliases and "Link" and "Name" entries that the lists omit.
 */
using System;
using System.Collections.Generic;
using Contracts.Data;

namespace Contracts
{
	public static class StandardProperty
	{
		/// <summary>
		/// Gives false with value null for null or any other AttributeValue subtype; true means the
		/// name was recognised, even when the field itself is null.
		/// </summary>
		public static bool GetStandardProperty(string property, AttributeValue av, out string value) {
			value = null;
			if (av is AttributeContactValue) {
				return GetStandardAttributeProperty (property, (AttributeContactValue)av, out value);
			} else if (av is AttributeCompanyValue) {
				return GetStandardAttributeProperty (property, (AttributeCompanyValue)av, out value);
			} else if (av is AttributeAddressValue) {
				return GetStandardAddressProperty (property, (AttributeAddressValue)av, out value);
			}
			return false;
		}
		/// <summary>
		/// Lists canonical names only; any other type gives an empty array.
		/// </summary>
		public static IEnumerable<string> GetStandardProperties(AttributeType type) {
			switch (type) {
			case AttributeType.Address:
				return new[] {
					"Address1",
					"Address2",
					"State",
					"Suburb",
					"PostCode",
					"Country",
				};
			case AttributeType.Contact:
				return new[] {
					"FirstName",
					"LastName",
					"Email",
				};
			case AttributeType.Company:
				return new[] {
					"Name",
				};
			}
			return new string[0];
		}

		static bool GetStandardAddressProperty(string property, AttributeAddressValue av, out string value) {
			value = null;
			// Without an Address object no name is recognised, so even "Country" returns false.
			if (av.Address == null) {
				return false;
			}
			if (string.Compare (property, "Address1", System.StringComparison.CurrentCultureIgnoreCase) == 0) {
				value = av.Address.address1;
				return true;
			} else if (string.Compare (property, "Address2", System.StringComparison.CurrentCultureIgnoreCase) == 0) {
				value = av.Address.address2;
				return true;
			} else if (string.Compare (property, "State", System.StringComparison.CurrentCultureIgnoreCase) == 0) {
				value = av.Address.state;
				return true;
			} else if (string.Compare (property, "State/Region", System.StringComparison.CurrentCultureIgnoreCase) == 0) {
				value = av.Address.state;
				return true;
			} else if (string.Compare (property, "Region", System.StringComparison.CurrentCultureIgnoreCase) == 0) {
				value = av.Address.state;
				return true;
			} else if (string.Compare (property, "Suburb", System.StringComparison.CurrentCultureIgnoreCase) == 0) {
				value = av.Address.suburb;
				return true;
			} else if (string.Compare (property, "Country", System.StringComparison.CurrentCultureIgnoreCase) == 0) {
				value = av.Address.country;
				return true;
			} else if (string.Compare (property, "PostCode", System.StringComparison.CurrentCultureIgnoreCase) == 0) {
				value = av.Address.postcode;
				return true;
			}
			return false;
		}
		static bool GetStandardAttributeProperty(string property, AttributeCompanyValue av, out string value) {
			value = null;
			if (av == null) {
				return false;
			}
			if (string.Compare (property, "Name", System.StringComparison.CurrentCultureIgnoreCase) == 0) {
				value = av.Company.name;
				return true;
			} else if (string.Compare (property, "Link", System.StringComparison.CurrentCultureIgnoreCase) == 0) {
				// Builds the link from a fixed scheme prefix plus the id's URI string form.
				value = "Synergy12d://Company?ID=" + av.Company.id.ToURIString ();
				return true;
			}
			return false;
		}
		static bool GetStandardAttributeProperty(string property, AttributeContactValue av, out string value) {
			value = null;
			if (av == null) {
				return false;
			}
			if (string.Compare (property, "Email", System.StringComparison.CurrentCultureIgnoreCase) == 0) {
				value = av.Contact.email;
				return true;
			} else if (string.Compare (property, "First Name", System.StringComparison.CurrentCultureIgnoreCase) == 0 || string.Compare (property, "FirstName", System.StringComparison.CurrentCultureIgnoreCase) == 0) {
				value = av.Contact.first_name;
				return true;
			} else if (string.Compare (property, "Last Name", System.StringComparison.CurrentCultureIgnoreCase) == 0 || string.Compare (property, "LastName", System.StringComparison.CurrentCultureIgnoreCase) == 0) {
				value = av.Contact.last_name;
				return true;
			} else if (string.Compare (property, "Name", System.StringComparison.CurrentCultureIgnoreCase) == 0) {
				// "Name" uses the contact's ToString rather than joining the first and last name
				// fields here.
				value = av.Contact.ToString ();
				return true;
			} else if (string.Compare (property, "Link", System.StringComparison.CurrentCultureIgnoreCase) == 0) {
				value = "Synergy12d://Contact?ID=" + av.Contact.id.ToURIString ();
				return true;
			}
			return false;
		}
	}
}
