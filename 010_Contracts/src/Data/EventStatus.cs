using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// internal status of an event - this is used internally after an event logging call
    /// uses it to provide a status, e.g. after create event the status would be STATUS_FULL_QUEUE_WAITING or so.
    /// </summary>
    [DataContract]
    public enum EventStatus
    {
        /// <summary>
        /// event in the waiting queue has been created - it waits to be executed as soon as possible - this is status after event create was called
        /// </summary>
        [EnumMember]
        Waiting = 0,
        /// <summary>
        /// event in the waiting queue waits for locks
        /// </summary>
        [EnumMember]
        WaitingForLocks = 1,
        /// <summary>
        /// event in the waiting queue was picked up and is being executed
        /// </summary>
        [EnumMember]
        Running = 2
    }
}
