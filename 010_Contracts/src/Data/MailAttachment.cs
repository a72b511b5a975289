/*
 * Describes a mail attachment by display name and file path, plus a flag for deleting the file
 * after it is used. The backing fields start as empty strings, so a default-constructed instance
 * returns "" rather than null until a value is set.
 */
using System;
using System.Reflection;

namespace Contracts.Data
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class MailAttachment
    {
        /// <summary>
        /// del_after is stored in delete_after.
        /// </summary>
        public MailAttachment(string name, String file, bool del_after)
        {
            this.name = name;
            this.file = file;
            this.delete_after = del_after;
        }

        public MailAttachment()
        {

        }

        public string name
        {
            get { return local_name; }
            set { local_name = value; }
        }

        public string file
        {
            get { return local_file; }
            set { local_file = value; }
        }

        public bool delete_after { get; set; }

        private string local_name = "";
        private string local_file = "";
    }
}
