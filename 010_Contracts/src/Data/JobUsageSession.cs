using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data {
	/// <summary>
	/// Contains information about a session related to a Job's usage time
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DataContract]
	public class JobUsageSession {
		/// <summary>
		/// Unlike JobUsageData this carries no Id or Minutes, only the identity and start of a
		/// usage session plus the client it came from.
		/// </summary>
		[DataMember] public EntityID UserId { get; set; }
		[DataMember] public EntityID JobId { get; set; }
		[DataMember] public DateTime StartTimeInUtc { get; set; }
		[DataMember] public Guid ClientId { get; set; }
		[DataMember] public LicenseModule LicenseModule { get; set; }
		[DataMember] public double GMTOffset { get; set; }
	}
}
