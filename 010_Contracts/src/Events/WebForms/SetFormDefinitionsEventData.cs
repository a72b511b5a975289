/*
 * Event payload that carries a list of form definitions through data-contract serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data.WebForms;

namespace Contracts.Events.WebForms
{
    [DataContract]
    public class SetFormDefinitionsEventData : EventData
    {
        /// <summary>
        /// Stays null when absent from incoming data, since IsRequired is not set.
        /// </summary>
        [DataMember]
        public List<FormDefinitionInfo> FormDefinitionInfos;
    }
}
