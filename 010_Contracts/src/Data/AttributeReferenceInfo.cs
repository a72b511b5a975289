/*
 * Carries one serialized document path for an attribute reference.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	public class AttributeReferenceInfo
	{
		[DataMember] public string document_path;
	}
}
