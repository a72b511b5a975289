/*
 * Holds a yes/no attribute value in one serialized AttributeYesNo field, which the Value and YesNo
 * properties share.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[Serializable]
	[DataContract]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class AttributeYesNoValue : AttributeValue
	{
		public AttributeYesNoValue()
		{
		}
		public AttributeYesNoValue(AttributeYesNo val)
		{
			Value = val;
		}

		public AttributeYesNo YesNo
		{
			get { return _yes_no; }
			set { _yes_no = value; }
		}

		public override object Value
		{
			get { return _yes_no; }
			// A value of any other type makes this cast throw.
			set { _yes_no = (AttributeYesNo)value; }
		}

		public override string ToString()
		{
			// Any value other than Yes prints "No".
			if (_yes_no == AttributeYesNo.Yes)
				return "Yes";
			return "No";
		}

		public override AttributeValue Copy()
		{
			return new AttributeYesNoValue() { enum_id = enum_id, Value = this.Value };
		}

		[DataMember]
		private AttributeYesNo _yes_no;
	}
}
