/*
 * Email receipt flags; DeliveryReceipt | ReadReceipt is 3, and NoReceipt is 0.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [Flags]
    [DataContract]
    public enum ReceiptOptions
    {
        [EnumMember]NoReceipt=0,
        [EnumMember]DeliveryReceipt=1,
        [EnumMember]ReadReceipt=2
    }
}
