/*
 * Abstract sink that takes contacts one at a time through AddContact and is closed by Finish.
 * ListContactGatherer keeps them in memory, and its Finish does nothing.
 */
using System.Collections.Generic;

namespace Contracts.Data
{
    public abstract class ContactGatherer
    {
        public abstract void AddContact(ContactInfo c);
        public abstract void Finish();
    }

    public class ListContactGatherer : ContactGatherer 
    {
        public override void AddContact(ContactInfo c)
        {
            _contacts.Add(c);
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<ContactInfo> Contacts
        {
            get { return _contacts; }
        }

        public override void Finish()
        { }

        private List<ContactInfo> _contacts = new List<ContactInfo>();
    }
}
