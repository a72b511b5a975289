/*
 * Holds a serializable x/y point with an optional search distance, metric flag and WKT text. The
 * byte_data field is not a data member, so data-contract serialization skips it.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[Serializable]
	[DataContract]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class Coordinate
	{
		public Coordinate()
		{
		}
		public Coordinate(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		[DataMember] public double search_distance = 0;
		[DataMember] public bool search_is_metric = true;
		[DataMember] public string search_wkt = "";
		[DataMember] public double x;
		[DataMember] public double y;
		public byte[] byte_data = null;

		/// <summary>
		/// WKT text is returned when present. Otherwise the point (1.5, 2) prints "(1.5, 2)" at
		/// distance 0, or "Within 3 km of (1.5, 2)" at distance 3.
		/// </summary>
		public override string ToString()
		{
			if (!string.IsNullOrWhiteSpace(search_wkt))
			{
				return search_wkt;
			}
			else
			{
				if (search_distance != 0)
				{
					return "Within " + search_distance.ToString() + " km of (" + x.ToString() + ", " + y.ToString() + ")";
				}

				return "(" + x.ToString() + ", " + y.ToString() + ")";
			}
		}
		public bool is_equal(object obj)
		{
			var c2 = obj as Coordinate;
			if (c2 == null)
				return false;

			// Compares only x and y with double.Equals, so NaN equals NaN, and the search fields
			// and byte_data are ignored.
			return x.Equals(c2.x) && y.Equals(c2.y);
		}
	}
}
