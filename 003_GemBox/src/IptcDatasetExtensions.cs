/// <summary>
/// This class defines helper methods for IPTC/NAA metadata fields.
/// </summary>
static class IptcDatasetExtensions
{
    /// <summary>
    /// Looks up the maximum length allowed for a field kind. Every date kind returns 8 and every
    /// time kind returns 11, which matches the sets that IsDateField and IsTimeField test; Urgency,
    /// ObjectCycle and ImageOrientation allow only 1.
    /// </summary>
    public static int GetMaxLength(this NoteKind fieldKey)
    {
        switch (fieldKey)
        {
            case NoteKind.RecordVersion:
                return 2;
            case NoteKind.ObjectType:
                return 67;
            case NoteKind.ObjectAttribute:
                return 68;
            case NoteKind.Name:
                return 64;
            case NoteKind.EditStatus:
                return 64;
            case NoteKind.EditorialUpdate:
                return 2;
            case NoteKind.Urgency:
                return 1;
            case NoteKind.SubjectReference:
                return 236;
            case NoteKind.Category:
                return 3;
            case NoteKind.SupplementalCategories:
                return 32;
            case NoteKind.FixtureIdentifier:
                return 32;
            case NoteKind.Keywords:
                return 64;
            case NoteKind.LocationCode:
                return 3;
            case NoteKind.LocationName:
                return 64;
            case NoteKind.ReleaseDate:
                return 8;
            case NoteKind.ReleaseTime:
                return 11;
            case NoteKind.ExpirationDate:
                return 8;
            case NoteKind.ExpirationTime:
                return 11;
            case NoteKind.SpecialInstructions:
                return 256;
            case NoteKind.ActionAdvised:
                return 2;
            case NoteKind.ReferenceService:
                return 10;
            case NoteKind.ReferenceDate:
                return 8;
            case NoteKind.ReferenceNumber:
                return 8;
            case NoteKind.CreatedDate:
                return 8;
            case NoteKind.CreatedTime:
                return 11;
            case NoteKind.DigitalCreationDate:
                return 8;
            case NoteKind.DigitalCreationTime:
                return 11;
            case NoteKind.OriginatingProgram:
                return 32;
            case NoteKind.ProgramVersion:
                return 10;
            case NoteKind.ObjectCycle:
                return 1;
            case NoteKind.Byline:
                return 32;
            case NoteKind.BylineTitle:
                return 32;
            case NoteKind.City:
                return 32;
            case NoteKind.SubLocation:
                return 32;
            case NoteKind.ProvinceState:
                return 32;
            case NoteKind.CountryCode:
                return 3;
            case NoteKind.Country:
                return 64;
            case NoteKind.OriginalTransmissionReference:
                return 32;
            case NoteKind.Headline:
                return 256;
            case NoteKind.Credit:
                return 32;
            case NoteKind.Source:
                return 32;
            case NoteKind.CopyrightNotice:
                return 128;
            case NoteKind.Contact:
                return 128;
            // Caption is the only kind whose limit, 2000, is above the 256 default.
            case NoteKind.Caption:
                return 2000;
            case NoteKind.CaptionWriter:
                return 32;
            case NoteKind.ImageType:
                return 2;
            case NoteKind.ImageOrientation:
                return 1;
            // Any kind not named above gets 256, including values outside the named members.
            // SpecialInstructions and Headline return the same 256 explicitly.
            default:
                return 256;
        }
    }

    /// <summary>
    /// Reports whether a kind is outside the fixed list below: each listed kind returns false and
    /// every other value returns true. This list differs from the kinds GetMaxLength names.
    /// Keywords, Byline, Contact and ReferenceDate, for example, have their own lengths there but
    /// count as custom here.
    /// </summary>
    public static bool IsCustom(this NoteKind fieldKey)
    {
        switch (fieldKey)
        {
            // All kinds in this fallthrough group share the single false result. A kind added to
            // GetMaxLength but not here is reported as custom.
            case NoteKind.RecordVersion:
            case NoteKind.ObjectType:
            case NoteKind.Name:
            case NoteKind.EditStatus:
            case NoteKind.EditorialUpdate:
            case NoteKind.Urgency:
            case NoteKind.Category:
            case NoteKind.FixtureIdentifier:
            case NoteKind.ReleaseDate:
            case NoteKind.ReleaseTime:
            case NoteKind.ExpirationDate:
            case NoteKind.ExpirationTime:
            case NoteKind.SpecialInstructions:
            case NoteKind.ActionAdvised:
            case NoteKind.CreatedDate:
            case NoteKind.CreatedTime:
            case NoteKind.DigitalCreationDate:
            case NoteKind.DigitalCreationTime:
            case NoteKind.OriginatingProgram:
            case NoteKind.ProgramVersion:
            case NoteKind.ObjectCycle:
            case NoteKind.City:
            case NoteKind.SubLocation:
            case NoteKind.ProvinceState:
            case NoteKind.CountryCode:
            case NoteKind.Country:
            case NoteKind.OriginalTransmissionReference:
            case NoteKind.Headline:
            case NoteKind.Credit:
            case NoteKind.Source:
            case NoteKind.CopyrightNotice:
            case NoteKind.Caption:
            case NoteKind.ImageType:
            case NoteKind.ImageOrientation:
                return false;
            // Unnamed or unknown values therefore count as custom instead of failing.
            default:
                return true;
        }
    }

    /// <summary>
    /// True only for the five date kinds, each of which GetMaxLength limits to 8. ReferenceDate is
    /// among them even though IsCustom reports it as custom.
    /// </summary>
    public static bool IsDateField(this NoteKind fieldKey)
    {
        switch (fieldKey)
        {
            case NoteKind.ReleaseDate:
            case NoteKind.ExpirationDate:
            case NoteKind.ReferenceDate:
            case NoteKind.CreatedDate:
            case NoteKind.DigitalCreationDate:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// True only for the four time kinds, each of which GetMaxLength limits to 11. All other kinds,
    /// including the date kinds, return false.
    /// </summary>
    public static bool IsTimeField(this NoteKind fieldKey)
    {
        switch (fieldKey)
        {
            case NoteKind.ReleaseTime:
            case NoteKind.ExpirationTime:
            case NoteKind.CreatedTime:
            case NoteKind.DigitalCreationTime:
                return true;
            default:
                return false;
        }
    }
}
