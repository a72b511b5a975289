/*
 * Records the result of updating one file: a success flag and error text that defaults to empty.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	public class CADUpdateResult
	{
		[DataMember]
		public string file;

		[DataMember]
		public bool success;

		[DataMember]
		public string error = "";
	}
}
