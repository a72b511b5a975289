/*
 * Lists four lowercase entity kinds, implicitly numbered 0 to 3 in declaration order.
 */
using System.Runtime.Serialization;

namespace Contracts.Data.WebForms;

public enum WebFormSynergyEntityType
{
    [DataMember]
    project,
    [DataMember]
    contact,
    [DataMember]
    company,
    [DataMember]
    file
};
