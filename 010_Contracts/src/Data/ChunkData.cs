/*
 * Holds one chunk as a byte array together with a separate byte count.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	public class ChunkData
	{
		[DataMember]
		public byte[] data;

		[DataMember]
		public int num_bytes;
	}
}
