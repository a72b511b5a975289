/*
 * Holds a postal address plus optional geocoded coordinates and search settings (distance, metric
 * flag, WKT text) as a data contract. It offers three text forms: a comma-joined display string, a
 * tab-separated form that FromTabString reads back, and a labelled key:value string. Equality
 * looks only at the six address text fields, compared case-insensitively, and ignores the
 * coordinates and search fields.
 */
using System.Text;
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[Serializable]
	[DataContract]
	public class Address
	{
		[DataMember] [Expressions.Properties.PropertyExpression("Address1", false)] public string address1;
		[DataMember] [Expressions.Properties.PropertyExpression("Address2", false)] public string address2;
		[DataMember] [Expressions.Properties.PropertyExpression("Country", false)] public string country;
		[DataMember] public double? geocoded_latitude;
		[DataMember] public double? geocoded_longitude;
		[DataMember] [Expressions.Properties.PropertyExpression("Postcode", false)] public string postcode;
		/// <summary>
		/// A distance of 0 means none, and ToString then prints only the bare coordinate pair.
		/// </summary>
		[DataMember] public double search_distance = 0;
		[DataMember] public bool search_is_metric = true;
		[DataMember] public string search_wkt = "";
		[DataMember] [Expressions.Properties.PropertyExpression("StateOrRegion", false)] public string state;
		[DataMember] [Expressions.Properties.PropertyExpression("Suburb", false)] public string suburb;

		/// <summary>
		/// True only when all six text fields are null, empty or whitespace. Coordinates and
		/// search_wkt are not checked, so an address that holds only a geocode still counts as
		/// empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(address1))
					return false;
				if (!string.IsNullOrWhiteSpace(address2))
					return false;
				if (!string.IsNullOrWhiteSpace(state))
					return false;
				if (!string.IsNullOrWhiteSpace(postcode))
					return false;
				if (!string.IsNullOrWhiteSpace(country))
					return false;
				if (!string.IsNullOrWhiteSpace(suburb))
					return false;
				return true;
			}
		}
		/// <summary>
		/// Joins the non-blank parts with ", " in this order: address1, address2, suburb, state,
		/// postcode, country, search_wkt. Coordinates appear only when nothing else was appended
		/// and both are set, with longitude first. For example, longitude 151.2, latitude -33.9 and
		/// distance 5 give "Within 5 km of (151.2, -33.9)". Numbers use the current culture's
		/// formatting.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			if (!string.IsNullOrWhiteSpace(address1))
				sb.Append(address1);
			if (!string.IsNullOrWhiteSpace(address2))
			{
				if (sb.Length != 0)
					sb.Append(", ");
				sb.Append(address2);
			}
			if (!string.IsNullOrWhiteSpace(suburb))
			{
				if (sb.Length != 0)
					sb.Append(", ");
				sb.Append(suburb);
			}
			if (!string.IsNullOrWhiteSpace(state))
			{
				if (sb.Length != 0)
					sb.Append(", ");
				sb.Append(state);
			}
			if (!string.IsNullOrWhiteSpace(postcode))
			{
				if (sb.Length != 0)
					sb.Append(", ");
				sb.Append(postcode);
			}
			if (!string.IsNullOrWhiteSpace(country))
			{
				if (sb.Length != 0)
					sb.Append(", ");
				sb.Append(country);
			}
			if (!string.IsNullOrWhiteSpace(search_wkt))
			{
				if (sb.Length != 0)
					sb.Append(", ");
				sb.Append(search_wkt);
			}
			if (geocoded_longitude.HasValue && geocoded_latitude.HasValue && sb.Length == 0)
			{
				if (search_distance != 0)
				{
					sb.Append("Within " + search_distance.ToString() + " km of (" + geocoded_longitude.Value.ToString() + ", " + geocoded_latitude.Value.ToString() + ")");
				}
				else
				{
					sb.Append("(" + geocoded_longitude.Value.ToString() + ", " + geocoded_latitude.Value.ToString() + ")");
				}
			}
			return sb.ToString();
		}
		/// <summary>
		/// Splits on tabs in the same order ToTabString writes. Missing trailing parts stay null
		/// and parts beyond the sixth are ignored. A null str throws NullReferenceException.
		/// </summary>
		public static Address FromTabString(string str)
		{
			var s = str.Split('\t');
			Address a = new Address();
			if (s.Length > 0)
				a.address1 = s[0];
			if (s.Length > 1)
				a.address2 = s[1];
			if (s.Length > 2)
				a.suburb = s[2];
			if (s.Length > 3)
				a.state = s[3];
			if (s.Length > 4)
				a.postcode = s[4];
			if (s.Length > 5)
				a.country = s[5];
			return a;
		}
		public string ToTabString()
		{
			// Null fields concatenate as empty text, so a round trip through FromTabString turns
			// null into "". Geocode and search fields are not written.
			return address1 + '\t' + address2 + '\t' + suburb + '\t' + state + '\t' + postcode + '\t' + country;
		}
		/// <summary>
		/// string.Compare with ignoreCase true makes "MAIN St" equal "main st". Two nulls are
		/// equal, but null and "" differ because null sorts before any string.
		/// </summary>
		public bool is_equal(Address a2)
		{
			if (a2 == null)
				return false;
			if (string.Compare(address1, a2.address1, true) != 0)
				return false;
			if (string.Compare(address2, a2.address2, true) != 0)
				return false;
			if (string.Compare(suburb, a2.suburb, true) != 0)
				return false;
			if (string.Compare(state, a2.state, true) != 0)
				return false;
			if (string.Compare(country, a2.country, true) != 0)
				return false;
			if (string.Compare(postcode, a2.postcode, true) != 0)
				return false;
			return true;
		}

		public override bool Equals(object obj)
		{
			return is_equal(obj as Address);
		}

		/// <summary>
		/// Merges address1 and address2 into one street_address entry, then adds suburb, state,
		/// postcode and country as label:value pairs joined by ", ". For example, address1 "1 Main
		/// St" with suburb "Springfield" gives "street_address:1 Main St, suburb:Springfield".
		/// </summary>
		public string ToKeyValueString()
		{
			StringBuilder sb = new StringBuilder();
			string street_part = "";
			if (!string.IsNullOrWhiteSpace(address1))
				street_part = address1;
			if (!string.IsNullOrWhiteSpace(address2))
			{
				if (!string.IsNullOrWhiteSpace(street_part))
					street_part = street_part + ", ";
				street_part = street_part + address2;
			}
			if (!string.IsNullOrWhiteSpace(street_part))
			{
				sb.Append("street_address:");
				sb.Append(street_part);
			}
			if (!string.IsNullOrWhiteSpace(suburb))
			{
				if (sb.Length != 0)
					sb.Append(", ");
				sb.Append("suburb:");
				sb.Append(suburb);
			}
			if (!string.IsNullOrWhiteSpace(state))
			{
				if (sb.Length != 0)
					sb.Append(", ");
				sb.Append("state:");
				sb.Append(state);
			}
			if (!string.IsNullOrWhiteSpace(postcode))
			{
				if (sb.Length != 0)
					sb.Append(", ");
				sb.Append("postcode:");
				sb.Append(postcode);
			}
			if (!string.IsNullOrWhiteSpace(country))
			{
				if (sb.Length != 0)
					sb.Append(", ");
				sb.Append("country:");
				sb.Append(country);
			}
			return sb.ToString();
		}
	}
}
