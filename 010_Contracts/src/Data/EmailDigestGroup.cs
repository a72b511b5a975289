/*
 * Gathers the mail data, digest strings and attachments for one group ID.
 */
using System.Collections.Generic;
using Contracts.Data;

namespace Contracts.Data
{
    public class EmailDigestGroup
    {
        public EntityID GroupID;
        public List<object> MailData;
        public List<string> Digests;
        public List<MailAttachment> Attachments;

        /// <summary>
        /// Creates all three lists empty so callers can Add to them without null checks; GroupID is
        /// left at its default.
        /// </summary>
        public EmailDigestGroup()
        {
            Digests = new List<string>();
            MailData = new List<object>();
            Attachments = new List<MailAttachment>();
        }
    }
}
