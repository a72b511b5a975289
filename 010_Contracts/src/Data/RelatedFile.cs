/*
 * Serializable pairing of a FileInfo with a RelatedFileType.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class RelatedFile
	{
		[DataMember]
		public FileInfo file;

		[DataMember]
		public RelatedFileType type;
    }
}
