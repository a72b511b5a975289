using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data {
	/// <summary>
	/// A not peristed object class used for holding and serializing
	/// a value
	/// </summary>
	[DataContract]
	[Obfuscation( Exclude = true, ApplyToMembers = true)]
	public class StatisticInfo {
		/// <summary>
		/// Both values are text, so numeric statistics have to be formatted by the sender.
		/// </summary>
		[DataMember] public string label { get; set; }

		[DataMember] public string data { get; set; }
	}
}
