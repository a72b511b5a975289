/*
 * Describes a converter by its path, arguments, accepted extensions and output extension, plus a
 * type and an enabled flag. ID starts at -1 until assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data {
	[DataContract]
	public class Converter {
		[DataMember] public long ID = -1;
		[DataMember] public string arguments;
		[DataMember] public bool enabled;
		[DataMember] public List<string> extensions;
		[DataMember] public string name { get; set; }
		[DataMember] public string out_extension;
		[DataMember] public string path;
		[DataMember] public ConverterType type;
	}
}
