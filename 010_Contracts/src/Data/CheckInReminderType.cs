using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// Describes when checkin reminder is sent
    /// </summary>
    [DataContract]
    public enum CheckInReminderType
    {
        /// <summary>
        /// nothing will be sent
        /// </summary>
        [EnumMember]
        None = 0,
        /// <summary>
        /// a reminder is sent every X days after checkout
        /// </summary>
        [EnumMember]
        Daily = 1,
        /// <summary>
        /// a reminder is sent once for each checkout after X days from the checkout time
        /// </summary>
        [EnumMember]
        Overdue = 2,
        /// <summary>
        /// the checkout will be automatically released if not checked in X days after the checkout time
        /// </summary>
        [EnumMember]
        Required = 3
    }
}
