/*
 * Wraps an Address as an attribute value. Value and Address both read and write the single
 * serialized _address field.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[Serializable]
	[DataContract]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class AttributeAddressValue : AttributeValue
	{
		public Address Address
		{
			get { return _address; }
			set { _address = value; }
		}

		public override object Value
		{
			get { return _address; }
			// Assigning anything that is not an Address stores null instead of throwing.
			set { _address = value as Address; }
		}
		public override string ToString()
		{
			if (_address == null)
				return "No address";
			return _address.ToString();
		}

		public override AttributeValue Copy()
		{
			// The copy shares the same Address instance, because assigning Value only sets the
			// reference.
			return new AttributeAddressValue() { enum_id = enum_id, Value = this.Value };
		}

		public override bool is_equal(AttributeValue v2)
		{
			var v2_addr = v2 as AttributeAddressValue;
			if (v2_addr == null)
				return false;
			if (this.Value == null && v2_addr.Value == null)
				return true;
			if (this.Value == null || v2_addr.Value == null)
				return false;
			// Both addresses are non-null here, so this uses Address.is_equal, which compares the
			// text fields case-insensitively.
			return Address.is_equal(v2_addr.Address);
		}

		[DataMember]
		private Address _address;
	}
}
