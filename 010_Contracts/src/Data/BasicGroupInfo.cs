/*
 * Plain holder pairing a recipient contact, an optional start time and a group name as public
 * fields.
 */
using System;

namespace Contracts.Data
{
    public class BasicGroupInfo
    {
        public ContactInfo Recipient;
        public DateTime? StartTime;
        public string Name;
    }
}
