using System.Runtime.Serialization;

namespace Contracts.Data {
    /// <remarks>
    /// The values are powers of 2 so that they can be used in a bit mask in a query.
    /// </remarks>
    [DataContract]
    public enum UserPATExpiryReminderState {
        /// <summary>
        /// NotSent is 0 and holds no bit, so test it by equality; both reminders sent gives 3.
        /// </summary>
        [EnumMember]
        NotSent = 0,
        [EnumMember]
        WeekReminderSent = 1,
        [EnumMember]
        ExpiredReminderSent = 2
    }
}
