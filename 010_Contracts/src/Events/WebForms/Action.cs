/*
 * Web form actions, where create is 0 and delete is set to 2.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.WebForms
{
    public enum Action
    {
        [EnumMember]
        create,

        [EnumMember]
        delete = 2,
    }
}
