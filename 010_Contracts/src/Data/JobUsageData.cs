/*
 * A serializable record of one user's usage time on a job, with start time, offset, minutes and
 * the highest license module involved.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data {
	/// <summary>
	/// Contains information about a Job's usage time
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DataContract]
	public class JobUsageData {
		[DataMember] public long Id { get; set; }
		[DataMember] public EntityID UserId { get; set; }
		[DataMember] public EntityID JobId { get; set; }
		[DataMember] public LicenseModule HighestLicenseModule { get; set; }
		[DataMember] public DateTime StartTimeInUtc { get; set; }
		[DataMember] public double GMTOffset { get; set; }
		/// <summary>
		/// Whole minutes only.
		/// </summary>
		[DataMember] public int Minutes { get; set; }
	}
}
