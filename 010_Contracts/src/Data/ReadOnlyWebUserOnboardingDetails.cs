/*
 * Onboarding data for a read-only web user, with a subclass that adds contact and marketing
 * fields. Only the properties marked DataMember travel through DataContract serialization. The
 * password requirement flag and creator details stay server-side.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ReadOnlyWebUserOnboardingDetails
    {
        [DataMember]
        public EntityID ID { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public bool HasPassword { get; set; }

        /// <summary>
        /// Carries no DataMember, unlike HasPassword, so it is never sent over DataContract
        /// serialization.
        /// </summary>
        public bool IsPasswordRequiredByLoginType { get; set; }

        [DataMember]
        public DateTime? TermsAcceptedDate { get; set; }

        public EntityID CreatedById { get; set; }
        public DateTime CreatedDate { get; set; }
    }

    /// <summary>
    /// No property of this subclass carries DataMember.
    /// </summary>
    public class ReadOnlyWebUserOnboardingDetailsForMarketing : ReadOnlyWebUserOnboardingDetails
    {
        public string ContactNumber { get; set; }

        public string JobTitle { get; set; }

        public string Company { get; set; }

        public string Country { get; set; }

        public string CreatedBy { get; set; }

        public bool SubscribeForMarketing { get; set; }
    }
}
