/*
 * Builds flat text snapshots of field values and attribute lists.
 */
using System.Collections.Generic;
using System.Text;

namespace Contracts.Data
{
	public static class ChangeTrackerHelper
	{
		public static string GetFieldsString(params object[] fields)
		{
			StringBuilder sb = new StringBuilder();
			foreach (var item in fields)
			{
				// Each non-null item is quoted and every item ends with "|", while null prints as
				// bare null. For example, the fields 5, null and "a" give "5"|null|"a"| with the
				// quotes included.
				sb.AppendFormat("{0}{1}{0}|", item == null ? "" : "\"", item??"null");
			}
			return sb.ToString();
		}

		public static string GetAttributesString(List<AttributeInfo> attributes)
		{
			if (attributes == null)
			{
				return "att:null";
			}
			StringBuilder sb = new StringBuilder("att:[");
			foreach (var att in attributes)
			{
				// Attribute strings are joined with no separator. A null list gives att:null and
				// an empty list gives att:[].
				sb.AppendFormat("{0}", att.ToChangeTrackerString());
			}
			sb.Append("]");
			return sb.ToString();
		}
	}
}
