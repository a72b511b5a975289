using System;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	/// <summary>
	/// Each member selects one category of configuration to include in a package. The names are the
	/// contract, so keep renaming to a minimum. New categories go at the end so the numeric values
	/// of existing members do not shift. The trailing comments describe what each category covers;
	/// keep them up to date when a category changes.
	/// </summary>
	[DataContract]
	public enum PackageDataType
	{
		[EnumMember]
		Attributes,										// All User attribute configuration
		[EnumMember]
		TaskTypes,										// All Task type information
		[EnumMember]
		Projects,										// All Project and TDProject
		[EnumMember]
		IssuedFileSetTypes,								// All Template configuration info
		[EnumMember]
		Contacts,										// All Contact Info (not CIN)
		[EnumMember]
		Groups,											// All Group information
		[EnumMember]
		Company,										// All Company information (not CIN)
		[EnumMember]
		ProjectTemplate,									// All Project/TDProject template configuration
		[EnumMember]
		SystemProjectAttributes,					// All Project/TDProject specific system attribute attachments
		[EnumMember]
		SystemFileAttributes,						// All File specific system attribute attachments
		[EnumMember]
		SystemTDProjectAttributes,					// All TDProject specific system attribute attachments
		[EnumMember]
		SystemCompanyAttributes,					// All Company Specific system attribute attachments
		[EnumMember]
		SystemContactAttributes,					// All Contact specific system attribute attachments
		[EnumMember]
		AttributeConstraints,							// All Attribute Constraint information
		[EnumMember]
		SystemFileNamingRules,				// All System File Naming Rules
		[EnumMember]
		PermissionSets,				// All Meta Data Permission Sets
		[EnumMember]
		Categories,						// All Document Categories
		[EnumMember]
		FileLaunchers,						// All File Launchers
		[EnumMember]
		ClientDataCleaning,				// All Client Data Cleaning Rules
		[EnumMember]
		ActiveCheckOutRules,				// All Active CheckOut Rule configuration
		[EnumMember]
		ChangeDescriptions,				// All Change Descriptions
		[EnumMember]
		EmailTemplate,					// All Database Event Email Templates
		[EnumMember]
		Form,							// Form Designs
		[EnumMember]
		IssueType						// All Issue Types
	}
}
