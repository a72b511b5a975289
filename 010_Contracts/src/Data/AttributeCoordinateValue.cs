/*
 * Wraps a Coordinate as an attribute value. Value and Coordinate share the serialized _coordinate
 * field, and ToString prints "null" when nothing is set.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[Serializable]
	[DataContract]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class AttributeCoordinateValue : AttributeValue
	{
		public Coordinate Coordinate
		{
			get { return _coordinate; }
			set { _coordinate = value; }
		}

		public override object Value
		{
			get { return _coordinate; }
			// Anything that is not a Coordinate is stored as null.
			set { _coordinate = value as Coordinate; }
		}

		public override string ToString()
		{
			if (_coordinate == null)
				return "null";
			else
				return _coordinate.ToString();
		}

		public override AttributeValue Copy()
		{
			// The copy shares the same Coordinate instance rather than a clone.
			return new AttributeCoordinateValue() { enum_id = enum_id, Value = Value };
		}

		public override bool is_equal(AttributeValue v2)
		{
			var v = v2 as AttributeCoordinateValue;
			if (v == null)
				return false;

			if (Value == null && v.Value == null)
				return true;

			if (Value != null && v.Value == null)
				return false;

			if (Value == null && v.Value != null)
				return false;

			// Compares only x and y, so the search fields are ignored. double.CompareTo treats NaN
			// as equal to NaN, unlike ==.
			return Coordinate.x.CompareTo(v.Coordinate.x) == 0 &&
				Coordinate.y.CompareTo(v.Coordinate.y) == 0;
		}

		[DataMember]
		private Coordinate _coordinate;
	}
}
