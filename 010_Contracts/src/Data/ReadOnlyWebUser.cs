/*
 * Minimal read-only web user record: its ID and onboarding token.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data {
	[DataContract]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class ReadOnlyWebUser {
		[DataMember]
		public EntityID Id { get; set; }

		[DataMember]
		public string OnboardingToken { get; set; }

		/// <summary>
		/// A public field, not a property, and marked obsolete.
		/// </summary>
		[DataMember]
		[Obsolete("This property should not be used. Use LoginType property of UserInfo instead.")]
		public bool IsSingleSignOn;
	}
}
