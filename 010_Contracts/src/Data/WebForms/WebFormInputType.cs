/*
 * Lists the input kinds a web form field can have. Each member takes an implicit value from its
 * position, so unknown is 0 and the others count up in declaration order.
 */
using System.Runtime.Serialization;

namespace Contracts.Data.WebForms
{
	public enum WebFormInputType
	{
		/// <summary>
		/// Because unknown is 0, a WebFormInputType that was never assigned reads as unknown.
		/// </summary>
		[DataMember]
		unknown,

		[DataMember]
		text,

		[DataMember]
		expression,

		[DataMember]
		multipletext,

		[DataMember]
		dropdown,

		[DataMember]
		boolean,

		[DataMember]
		checkbox,

		[DataMember]
		integer,

		[DataMember]
		real,

		[DataMember]
		datetime,

		[DataMember]
		rating,

		[DataMember]
		radiogroup,

		[DataMember]
		file,

		[DataMember]
		address,

		[DataMember]
		locationcoordinate,

		[DataMember]
		locationaddress,

		[DataMember]
		matrixdropdown,

		[DataMember]
		matrix,

		[DataMember]
		subform,

		[DataMember]
		synergyentity,

		[DataMember]
		paneldynamic,

		[DataMember]
		panel,

		[DataMember]
		signaturepad,

		[DataMember]
		comment,

		[DataMember]
		tagbox,

		[DataMember]
		matrixdynamic,

		[DataMember]
		forms_contact_picker,

		[DataMember]
		forms_company_picker,

		[DataMember]
		forms_job_picker,

		[DataMember]
		forms_synergy_file_picker,

		[DataMember]
		location_picker,

		[DataMember]
		forms_list_picker,

		[DataMember]
		imagepicker,

		[DataMember]
		ranking,

		[DataMember]
		html,

		[DataMember]
		form,

		[DataMember]
		image,

		/// <summary>
		/// Values follow position, so new kinds belong at the end, as slider, boolean_switch and
		/// forms_project_picker are; inserting one earlier would shift the number of every later
		/// member.
		/// </summary>
		[DataMember]
		slider,
		[DataMember]
		boolean_switch,
		[DataMember]
		forms_project_picker

	}

}
