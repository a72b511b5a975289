/*
 * Actions on a filled form: create, update, delete or duplicate.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.WebForms
{
	[DataContract]
	public enum FormFillAction
	{
        [EnumMember]
		Create,

        [EnumMember]
		Update,

        [EnumMember]
		Delete,

        [EnumMember]
        Duplicate
	}
}
