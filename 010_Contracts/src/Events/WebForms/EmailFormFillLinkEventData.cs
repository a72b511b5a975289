/*
 * Emails a form fill link, with the URL, an authorisation mode, anonymous addresses or authorised
 * contact ids as that mode requires, and the form definition id.
 */
using Contracts.Data;
using Contracts.Data.WebForms;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Events.WebForms
{
    [Obfuscation(Exclude = true)]
    [DataContract]
    public class EmailFormFillLinkEventData : EventData
    {
        [DataMember]
        public string FormFillURL { get; set; }

        [DataMember]
        public FormAuthorisationMode AuthorisationMode { get; set; }

        /// <summary>
        /// FormAuthorisationMode is Unknown.
        /// </summary>
        [DataMember]
        public List<string> AnonymousEmailAddresses { get; set; }

        /// <summary>
        /// FormAuthorisationMode is FileDropMembership or FileDropPromptForAuthentication or
        /// FileDropAnonymousWithPassword.
        /// </summary>
        [DataMember]
        public List<EntityID> AuthorisedContactIds { get; set; }

        /// <summary>
        /// Identifies the form definition that the emailed link fills in.
        /// </summary>
        [DataMember]
        public EntityID FormDefinitionId { get; set; }
    }
}
