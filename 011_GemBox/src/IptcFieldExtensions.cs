/// <summary>
/// Gives per-field rules for IPTC metadata: the maximum value length, whether a field counts as
/// user-defined, and whether it holds a date or a time. Each method is a pure switch over IptcField
/// with no shared state, so the four tables must be kept consistent by hand when fields change.
/// </summary>
internal static class IptcFieldExtensions
{
	/// <summary>
	/// Any field not listed falls back to 256. Date fields allow 8 characters and time fields 11,
	/// for example CreatedDate gives 8 and CreatedTime gives 11.
	/// </summary>
	public static int GetMaxLength(this IptcField field) => field switch
	{
		IptcField.Urgency or IptcField.ObjectCycle or IptcField.ImageOrientation => 1,
		IptcField.RecordVersion or IptcField.EditorialUpdate or IptcField.ActionAdvised or IptcField.ImageType => 2,
		IptcField.Category or IptcField.LocationCode or IptcField.CountryCode => 3,
		IptcField.ReleaseDate or IptcField.ExpirationDate or IptcField.ReferenceDate or IptcField.ReferenceNumber
			or IptcField.CreatedDate or IptcField.DigitalCreationDate => 8,
		IptcField.ReferenceService or IptcField.ProgramVersion => 10,
		IptcField.ReleaseTime or IptcField.ExpirationTime or IptcField.CreatedTime or IptcField.DigitalCreationTime => 11,
		IptcField.SupplementalCategories or IptcField.FixtureIdentifier or IptcField.OriginatingProgram
			or IptcField.Byline or IptcField.BylineTitle or IptcField.City or IptcField.SubLocation
			or IptcField.ProvinceState or IptcField.OriginalTransmissionReference or IptcField.Credit
			or IptcField.Source or IptcField.CaptionWriter => 32,
		IptcField.Name or IptcField.EditStatus or IptcField.Keywords or IptcField.LocationName or IptcField.Country => 64,
		IptcField.ObjectType => 67,
		IptcField.ObjectAttribute => 68,
		IptcField.CopyrightNotice or IptcField.Contact => 128,
		IptcField.SubjectReference => 236,
		IptcField.SpecialInstructions or IptcField.Headline => 256,
		IptcField.Caption => 2000,
		_ => 256,
	};

	/// <summary>
	/// Listed fields return false. Every other value returns true, including ReferenceService,
	/// ReferenceDate, ReferenceNumber, Keywords, Byline and SubjectReference.
	/// </summary>
	public static bool IsUserDefined(this IptcField field)
	{
		switch ( field )
		{
			case IptcField.RecordVersion:
			case IptcField.ObjectType:
			case IptcField.Name:
			case IptcField.EditStatus:
			case IptcField.EditorialUpdate:
			case IptcField.Urgency:
			case IptcField.Category:
			case IptcField.FixtureIdentifier:
			case IptcField.ReleaseDate:
			case IptcField.ReleaseTime:
			case IptcField.ExpirationDate:
			case IptcField.ExpirationTime:
			case IptcField.SpecialInstructions:
			case IptcField.ActionAdvised:
			case IptcField.CreatedDate:
			case IptcField.CreatedTime:
			case IptcField.DigitalCreationDate:
			case IptcField.DigitalCreationTime:
			case IptcField.OriginatingProgram:
			case IptcField.ProgramVersion:
			case IptcField.ObjectCycle:
			case IptcField.City:
			case IptcField.SubLocation:
			case IptcField.ProvinceState:
			case IptcField.CountryCode:
			case IptcField.Country:
			case IptcField.OriginalTransmissionReference:
			case IptcField.Headline:
			case IptcField.Credit:
			case IptcField.Source:
			case IptcField.CopyrightNotice:
			case IptcField.Caption:
			case IptcField.ImageType:
			case IptcField.ImageOrientation:
				return false;
			default:
				return true;
		}
	}

	/// <summary>
	/// This is the set that GetMaxLength limits to 8 characters, minus ReferenceNumber.
	/// ReferenceDate is a date field here even though IsUserDefined reports it as user-defined.
	/// </summary>
	public static bool IsDateField(this IptcField field) => field switch
	{
		IptcField.ReleaseDate or IptcField.ExpirationDate or IptcField.ReferenceDate
			or IptcField.CreatedDate or IptcField.DigitalCreationDate => true,
		_ => false,
	};

	/// <summary>
	/// These are exactly the four fields that GetMaxLength limits to 11 characters.
	/// </summary>
	public static bool IsTimeField(this IptcField field) => field switch
	{
		IptcField.ReleaseTime or IptcField.ExpirationTime or IptcField.CreatedTime or IptcField.DigitalCreationTime => true,
		_ => false,
	};
}
