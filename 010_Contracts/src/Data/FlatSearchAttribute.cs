/*
 * Serializable flat search term that pairs a type with an attribute; its context stays Unused
 * unless the two-argument constructor sets it.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	public class FlatSearchAttribute
	{
		public FlatSearchAttribute()
		{
		}

		public FlatSearchAttribute(FlatSearchAttributeType t, AttributeSearchContext c)
		{
			this.type = t;
			this.attrib_context = c;
		}

		[DataMember]
		public FlatSearchAttributeType type;

		[DataMember]
		public AttributeInfo attribute;

		[DataMember]
		public AttributeSearchContext attrib_context = AttributeSearchContext.Unused;
	}
}
