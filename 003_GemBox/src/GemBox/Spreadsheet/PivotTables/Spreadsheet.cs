/*
 * Declares the public enumerations the spreadsheet library uses for pivot tables, tables, rich
 * cell values, digital signatures and VBA modules. Every type is a plain enum with explicit
 * integer values, with no methods or shared state. The two style-name enums number their members
 * in one gapless run from None = 0 through light, medium and dark groups, and tag each member with
 * a DescriptionAttribute. Most other enums start at 0, so an unassigned field takes their first
 * member, while TotalsRowFunction uses -1 and values above 100 with gaps. C# does not check an
 * integer cast to an enum against its declared members; Enum.IsDefined can.
 */
namespace GemBox.Spreadsheet.PivotTables
{
    /// <summary>
    /// Style names for pivot tables, numbered without gaps: None is 0, the light group 1 to 28, the
    /// medium group 29 to 56 and the dark group 57 to 84. A member's value is 28 times its group
    /// index (0 light, 1 medium, 2 dark) plus its number, so PivotStyleMedium5 is 28 + 5 = 33 and
    /// PivotStyleDark1 is 56 + 1 = 57. Inserting a member in the middle would shift every later
    /// value wherever the number itself is stored or compared.
    /// </summary>
    public enum BuiltInPivotStyleName
    {
        /// <summary>
        /// Each DescriptionAttribute string here spells the member name exactly, so text read
        /// through the attribute by reflection matches the enum's ToString() result. A new member
        /// keeps that match only if its description is written the same way.
        /// </summary>
        [System.ComponentModel.Description("None")]
        None = 0,
        [System.ComponentModel.Description("PivotStyleLight1")]
        PivotStyleLight1 = 1,
        [System.ComponentModel.Description("PivotStyleLight2")]
        PivotStyleLight2 = 2,
        [System.ComponentModel.Description("PivotStyleLight3")]
        PivotStyleLight3 = 3,
        [System.ComponentModel.Description("PivotStyleLight4")]
        PivotStyleLight4 = 4,
        [System.ComponentModel.Description("PivotStyleLight5")]
        PivotStyleLight5 = 5,
        [System.ComponentModel.Description("PivotStyleLight6")]
        PivotStyleLight6 = 6,
        [System.ComponentModel.Description("PivotStyleLight7")]
        PivotStyleLight7 = 7,
        [System.ComponentModel.Description("PivotStyleLight8")]
        PivotStyleLight8 = 8,
        [System.ComponentModel.Description("PivotStyleLight9")]
        PivotStyleLight9 = 9,
        [System.ComponentModel.Description("PivotStyleLight10")]
        PivotStyleLight10 = 10,
        [System.ComponentModel.Description("PivotStyleLight11")]
        PivotStyleLight11 = 11,
        [System.ComponentModel.Description("PivotStyleLight12")]
        PivotStyleLight12 = 12,
        [System.ComponentModel.Description("PivotStyleLight13")]
        PivotStyleLight13 = 13,
        [System.ComponentModel.Description("PivotStyleLight14")]
        PivotStyleLight14 = 14,
        [System.ComponentModel.Description("PivotStyleLight15")]
        PivotStyleLight15 = 15,
        [System.ComponentModel.Description("PivotStyleLight16")]
        PivotStyleLight16 = 16,
        [System.ComponentModel.Description("PivotStyleLight17")]
        PivotStyleLight17 = 17,
        [System.ComponentModel.Description("PivotStyleLight18")]
        PivotStyleLight18 = 18,
        [System.ComponentModel.Description("PivotStyleLight19")]
        PivotStyleLight19 = 19,
        [System.ComponentModel.Description("PivotStyleLight20")]
        PivotStyleLight20 = 20,
        [System.ComponentModel.Description("PivotStyleLight21")]
        PivotStyleLight21 = 21,
        [System.ComponentModel.Description("PivotStyleLight22")]
        PivotStyleLight22 = 22,
        [System.ComponentModel.Description("PivotStyleLight23")]
        PivotStyleLight23 = 23,
        [System.ComponentModel.Description("PivotStyleLight24")]
        PivotStyleLight24 = 24,
        [System.ComponentModel.Description("PivotStyleLight25")]
        PivotStyleLight25 = 25,
        [System.ComponentModel.Description("PivotStyleLight26")]
        PivotStyleLight26 = 26,
        [System.ComponentModel.Description("PivotStyleLight27")]
        PivotStyleLight27 = 27,
        [System.ComponentModel.Description("PivotStyleLight28")]
        PivotStyleLight28 = 28,
        /// <summary>
        /// The medium group starts at 29, right after PivotStyleLight28 = 28. PivotStyleMedium n is
        /// 28 + n, so the group ends at PivotStyleMedium28 = 56.
        /// </summary>
        [System.ComponentModel.Description("PivotStyleMedium1")]
        PivotStyleMedium1 = 29,
        [System.ComponentModel.Description("PivotStyleMedium2")]
        PivotStyleMedium2 = 30,
        [System.ComponentModel.Description("PivotStyleMedium3")]
        PivotStyleMedium3 = 31,
        [System.ComponentModel.Description("PivotStyleMedium4")]
        PivotStyleMedium4 = 32,
        [System.ComponentModel.Description("PivotStyleMedium5")]
        PivotStyleMedium5 = 33,
        [System.ComponentModel.Description("PivotStyleMedium6")]
        PivotStyleMedium6 = 34,
        [System.ComponentModel.Description("PivotStyleMedium7")]
        PivotStyleMedium7 = 35,
        [System.ComponentModel.Description("PivotStyleMedium8")]
        PivotStyleMedium8 = 36,
        [System.ComponentModel.Description("PivotStyleMedium9")]
        PivotStyleMedium9 = 37,
        [System.ComponentModel.Description("PivotStyleMedium10")]
        PivotStyleMedium10 = 38,
        [System.ComponentModel.Description("PivotStyleMedium11")]
        PivotStyleMedium11 = 39,
        [System.ComponentModel.Description("PivotStyleMedium12")]
        PivotStyleMedium12 = 40,
        [System.ComponentModel.Description("PivotStyleMedium13")]
        PivotStyleMedium13 = 41,
        [System.ComponentModel.Description("PivotStyleMedium14")]
        PivotStyleMedium14 = 42,
        [System.ComponentModel.Description("PivotStyleMedium15")]
        PivotStyleMedium15 = 43,
        [System.ComponentModel.Description("PivotStyleMedium16")]
        PivotStyleMedium16 = 44,
        [System.ComponentModel.Description("PivotStyleMedium17")]
        PivotStyleMedium17 = 45,
        [System.ComponentModel.Description("PivotStyleMedium18")]
        PivotStyleMedium18 = 46,
        [System.ComponentModel.Description("PivotStyleMedium19")]
        PivotStyleMedium19 = 47,
        [System.ComponentModel.Description("PivotStyleMedium20")]
        PivotStyleMedium20 = 48,
        [System.ComponentModel.Description("PivotStyleMedium21")]
        PivotStyleMedium21 = 49,
        [System.ComponentModel.Description("PivotStyleMedium22")]
        PivotStyleMedium22 = 50,
        [System.ComponentModel.Description("PivotStyleMedium23")]
        PivotStyleMedium23 = 51,
        [System.ComponentModel.Description("PivotStyleMedium24")]
        PivotStyleMedium24 = 52,
        [System.ComponentModel.Description("PivotStyleMedium25")]
        PivotStyleMedium25 = 53,
        [System.ComponentModel.Description("PivotStyleMedium26")]
        PivotStyleMedium26 = 54,
        [System.ComponentModel.Description("PivotStyleMedium27")]
        PivotStyleMedium27 = 55,
        [System.ComponentModel.Description("PivotStyleMedium28")]
        PivotStyleMedium28 = 56,
        /// <summary>
        /// The dark group starts at 57, and PivotStyleDark n is 56 + n. Its last member,
        /// PivotStyleDark28, is 84, the highest value in this enum.
        /// </summary>
        [System.ComponentModel.Description("PivotStyleDark1")]
        PivotStyleDark1 = 57,
        [System.ComponentModel.Description("PivotStyleDark2")]
        PivotStyleDark2 = 58,
        [System.ComponentModel.Description("PivotStyleDark3")]
        PivotStyleDark3 = 59,
        [System.ComponentModel.Description("PivotStyleDark4")]
        PivotStyleDark4 = 60,
        [System.ComponentModel.Description("PivotStyleDark5")]
        PivotStyleDark5 = 61,
        [System.ComponentModel.Description("PivotStyleDark6")]
        PivotStyleDark6 = 62,
        [System.ComponentModel.Description("PivotStyleDark7")]
        PivotStyleDark7 = 63,
        [System.ComponentModel.Description("PivotStyleDark8")]
        PivotStyleDark8 = 64,
        [System.ComponentModel.Description("PivotStyleDark9")]
        PivotStyleDark9 = 65,
        [System.ComponentModel.Description("PivotStyleDark10")]
        PivotStyleDark10 = 66,
        [System.ComponentModel.Description("PivotStyleDark11")]
        PivotStyleDark11 = 67,
        [System.ComponentModel.Description("PivotStyleDark12")]
        PivotStyleDark12 = 68,
        [System.ComponentModel.Description("PivotStyleDark13")]
        PivotStyleDark13 = 69,
        [System.ComponentModel.Description("PivotStyleDark14")]
        PivotStyleDark14 = 70,
        [System.ComponentModel.Description("PivotStyleDark15")]
        PivotStyleDark15 = 71,
        [System.ComponentModel.Description("PivotStyleDark16")]
        PivotStyleDark16 = 72,
        [System.ComponentModel.Description("PivotStyleDark17")]
        PivotStyleDark17 = 73,
        [System.ComponentModel.Description("PivotStyleDark18")]
        PivotStyleDark18 = 74,
        [System.ComponentModel.Description("PivotStyleDark19")]
        PivotStyleDark19 = 75,
        [System.ComponentModel.Description("PivotStyleDark20")]
        PivotStyleDark20 = 76,
        [System.ComponentModel.Description("PivotStyleDark21")]
        PivotStyleDark21 = 77,
        [System.ComponentModel.Description("PivotStyleDark22")]
        PivotStyleDark22 = 78,
        [System.ComponentModel.Description("PivotStyleDark23")]
        PivotStyleDark23 = 79,
        [System.ComponentModel.Description("PivotStyleDark24")]
        PivotStyleDark24 = 80,
        [System.ComponentModel.Description("PivotStyleDark25")]
        PivotStyleDark25 = 81,
        [System.ComponentModel.Description("PivotStyleDark26")]
        PivotStyleDark26 = 82,
        [System.ComponentModel.Description("PivotStyleDark27")]
        PivotStyleDark27 = 83,
        [System.ComponentModel.Description("PivotStyleDark28")]
        PivotStyleDark28 = 84,
    }
}
namespace GemBox.Spreadsheet.PivotTables
{
    /// <summary>
    /// Four source kinds numbered 0 to 3 with no gaps. Worksheet is 0, so a field of this type that
    /// is never assigned reads as Worksheet rather than as a separate unset state.
    /// </summary>
    public enum PivotCacheSourceType
    {
        Worksheet = 0,
        Consolidation = 1,
        External = 2,
        Scenario = 3,
    }
}
namespace GemBox.Spreadsheet.PivotTables
{
    /// <summary>
    /// Aggregation choices for a data field: 11 members numbered 0 to 10 without gaps. Sum is 0 and
    /// therefore the default value.
    /// </summary>
    public enum PivotFieldCalculationType
    {
        Sum = 0,
        Count = 1,
        Average = 2,
        Max = 3,
        Min = 4,
        Product = 5,
        CountNums = 6,
        /// <summary>
        /// StdDev and StdDevp, like Var and Varp, are separate members with adjacent values (7 and
        /// 8, 9 and 10). A switch over this enum has to handle each member of a pair on its own.
        /// </summary>
        StdDev = 7,
        StdDevp = 8,
        Var = 9,
        Varp = 10,
    }
}
namespace GemBox.Spreadsheet.PivotTables
{
    /// <summary>
    /// Display formats for a data field: 15 members numbered 0 to 14 without gaps. Normal is 0 and
    /// therefore the default.
    /// </summary>
    public enum PivotFieldDisplayFormat
    {
        Normal = 0,
        Difference = 1,
        Index = 2,
        Percent = 3,
        PercentageOfDifference = 4,
        PercentageOfColumn = 5,
        PercentageOfRow = 6,
        PercentageOfTotal = 7,
        PercentageOfParent = 8,
        PercentageOfParentColumn = 9,
        PercentageOfParentRow = 10,
        PercentageOfRunningTotal = 11,
        RunTotal = 12,
        RankAscending = 13,
        /// <summary>
        /// Enum.Parse and ToString() use the member name exactly as declared, RankDecending. Its
        /// value, 14, is the largest in this enum.
        /// </summary>
        RankDecending = 14,
    }
}
namespace GemBox.Spreadsheet.PivotTables
{
    /// <summary>
    /// Three layout forms numbered 0 to 2. Compact is 0, so it is what an unassigned field of this
    /// type holds.
    /// </summary>
    public enum PivotFieldLayoutForm
    {
        Compact = 0,
        Outline = 1,
        Tabular = 2,
    }
}
namespace GemBox.Spreadsheet.PivotTables
{
    /// <summary>
    /// Three positions: None = 0, Previous = 1 and Next = 2. Because None is 0, it is the value of
    /// an unassigned field of this type.
    /// </summary>
    public enum PivotItemPosition
    {
        None = 0,
        Previous = 1,
        Next = 2,
    }
}
namespace GemBox.Spreadsheet.RichData
{
    /// <summary>
    /// This enum has a single member, Picture = 0, so its default value is Picture itself. A
    /// zero-initialized field cannot be told apart from one explicitly set to Picture by its value
    /// alone.
    /// </summary>
    public enum RichValueType
    {
        Picture = 0,
    }
}
namespace GemBox.Spreadsheet.Security
{
    /// <summary>
    /// Values run from 0 to 3, and CreatedAndApproved = 3 equals the bitwise OR of Created = 1 and
    /// Approved = 2. The enum carries no FlagsAttribute, yet ToString() on 3 still returns the
    /// defined name CreatedAndApproved. A test such as (value &amp; Approved) != 0 is true for both
    /// 2 and 3.
    /// </summary>
    public enum DigitalSignatureCommitmentType
    {
        None = 0,
        Created = 1,
        Approved = 2,
        CreatedAndApproved = 3,
    }
}
namespace GemBox.Spreadsheet.Tables
{
    /// <summary>
    /// Style names for tables, numbered without gaps but in groups of different sizes from the
    /// pivot styles: light 1 to 21, medium 22 to 49 and dark 50 to 60. TableStyleMedium n is 21 + n
    /// and TableStyleDark n is 49 + n, so TableStyleMedium2 is 23 and TableStyleDark11 is 60. The
    /// same number names different styles in the two enums (29 is PivotStyleMedium1 here but
    /// TableStyleMedium8), so casting one enum to the other does not keep the style name.
    /// </summary>
    public enum BuiltInTableStyleName
    {
        /// <summary>
        /// As in the pivot style enum, every description string repeats the member name exactly.
        /// </summary>
        [System.ComponentModel.Description("None")]
        None = 0,
        [System.ComponentModel.Description("TableStyleLight1")]
        TableStyleLight1 = 1,
        [System.ComponentModel.Description("TableStyleLight2")]
        TableStyleLight2 = 2,
        [System.ComponentModel.Description("TableStyleLight3")]
        TableStyleLight3 = 3,
        [System.ComponentModel.Description("TableStyleLight4")]
        TableStyleLight4 = 4,
        [System.ComponentModel.Description("TableStyleLight5")]
        TableStyleLight5 = 5,
        [System.ComponentModel.Description("TableStyleLight6")]
        TableStyleLight6 = 6,
        [System.ComponentModel.Description("TableStyleLight7")]
        TableStyleLight7 = 7,
        [System.ComponentModel.Description("TableStyleLight8")]
        TableStyleLight8 = 8,
        [System.ComponentModel.Description("TableStyleLight9")]
        TableStyleLight9 = 9,
        [System.ComponentModel.Description("TableStyleLight10")]
        TableStyleLight10 = 10,
        [System.ComponentModel.Description("TableStyleLight11")]
        TableStyleLight11 = 11,
        [System.ComponentModel.Description("TableStyleLight12")]
        TableStyleLight12 = 12,
        [System.ComponentModel.Description("TableStyleLight13")]
        TableStyleLight13 = 13,
        [System.ComponentModel.Description("TableStyleLight14")]
        TableStyleLight14 = 14,
        [System.ComponentModel.Description("TableStyleLight15")]
        TableStyleLight15 = 15,
        [System.ComponentModel.Description("TableStyleLight16")]
        TableStyleLight16 = 16,
        [System.ComponentModel.Description("TableStyleLight17")]
        TableStyleLight17 = 17,
        [System.ComponentModel.Description("TableStyleLight18")]
        TableStyleLight18 = 18,
        [System.ComponentModel.Description("TableStyleLight19")]
        TableStyleLight19 = 19,
        [System.ComponentModel.Description("TableStyleLight20")]
        TableStyleLight20 = 20,
        [System.ComponentModel.Description("TableStyleLight21")]
        TableStyleLight21 = 21,
        /// <summary>
        /// The medium group begins at 22, directly after TableStyleLight21 = 21, and has 28 members
        /// ending at 49.
        /// </summary>
        [System.ComponentModel.Description("TableStyleMedium1")]
        TableStyleMedium1 = 22,
        [System.ComponentModel.Description("TableStyleMedium2")]
        TableStyleMedium2 = 23,
        [System.ComponentModel.Description("TableStyleMedium3")]
        TableStyleMedium3 = 24,
        [System.ComponentModel.Description("TableStyleMedium4")]
        TableStyleMedium4 = 25,
        [System.ComponentModel.Description("TableStyleMedium5")]
        TableStyleMedium5 = 26,
        [System.ComponentModel.Description("TableStyleMedium6")]
        TableStyleMedium6 = 27,
        [System.ComponentModel.Description("TableStyleMedium7")]
        TableStyleMedium7 = 28,
        [System.ComponentModel.Description("TableStyleMedium8")]
        TableStyleMedium8 = 29,
        [System.ComponentModel.Description("TableStyleMedium9")]
        TableStyleMedium9 = 30,
        [System.ComponentModel.Description("TableStyleMedium10")]
        TableStyleMedium10 = 31,
        [System.ComponentModel.Description("TableStyleMedium11")]
        TableStyleMedium11 = 32,
        [System.ComponentModel.Description("TableStyleMedium12")]
        TableStyleMedium12 = 33,
        [System.ComponentModel.Description("TableStyleMedium13")]
        TableStyleMedium13 = 34,
        [System.ComponentModel.Description("TableStyleMedium14")]
        TableStyleMedium14 = 35,
        [System.ComponentModel.Description("TableStyleMedium15")]
        TableStyleMedium15 = 36,
        [System.ComponentModel.Description("TableStyleMedium16")]
        TableStyleMedium16 = 37,
        [System.ComponentModel.Description("TableStyleMedium17")]
        TableStyleMedium17 = 38,
        [System.ComponentModel.Description("TableStyleMedium18")]
        TableStyleMedium18 = 39,
        [System.ComponentModel.Description("TableStyleMedium19")]
        TableStyleMedium19 = 40,
        [System.ComponentModel.Description("TableStyleMedium20")]
        TableStyleMedium20 = 41,
        [System.ComponentModel.Description("TableStyleMedium21")]
        TableStyleMedium21 = 42,
        [System.ComponentModel.Description("TableStyleMedium22")]
        TableStyleMedium22 = 43,
        [System.ComponentModel.Description("TableStyleMedium23")]
        TableStyleMedium23 = 44,
        [System.ComponentModel.Description("TableStyleMedium24")]
        TableStyleMedium24 = 45,
        [System.ComponentModel.Description("TableStyleMedium25")]
        TableStyleMedium25 = 46,
        [System.ComponentModel.Description("TableStyleMedium26")]
        TableStyleMedium26 = 47,
        [System.ComponentModel.Description("TableStyleMedium27")]
        TableStyleMedium27 = 48,
        [System.ComponentModel.Description("TableStyleMedium28")]
        TableStyleMedium28 = 49,
        /// <summary>
        /// The dark group begins at 50 and has only 11 members, ending at TableStyleDark11 = 60,
        /// the highest value in this enum.
        /// </summary>
        [System.ComponentModel.Description("TableStyleDark1")]
        TableStyleDark1 = 50,
        [System.ComponentModel.Description("TableStyleDark2")]
        TableStyleDark2 = 51,
        [System.ComponentModel.Description("TableStyleDark3")]
        TableStyleDark3 = 52,
        [System.ComponentModel.Description("TableStyleDark4")]
        TableStyleDark4 = 53,
        [System.ComponentModel.Description("TableStyleDark5")]
        TableStyleDark5 = 54,
        [System.ComponentModel.Description("TableStyleDark6")]
        TableStyleDark6 = 55,
        [System.ComponentModel.Description("TableStyleDark7")]
        TableStyleDark7 = 56,
        [System.ComponentModel.Description("TableStyleDark8")]
        TableStyleDark8 = 57,
        [System.ComponentModel.Description("TableStyleDark9")]
        TableStyleDark9 = 58,
        [System.ComponentModel.Description("TableStyleDark10")]
        TableStyleDark10 = 59,
        [System.ComponentModel.Description("TableStyleDark11")]
        TableStyleDark11 = 60,
    }
}
namespace GemBox.Spreadsheet.Tables
{
    /// <summary>
    /// Functions for a table's totals row, with non-contiguous values. Custom is -1, None is 0, and
    /// the rest lie between 101 and 110, with 106 and 108 unused. Looping over a numeric range or
    /// using the value as an array index therefore does not match the members, and Enum.GetValues
    /// returns only the ten declared ones.
    /// </summary>
    public enum TotalsRowFunction
    {
        /// <summary>
        /// Custom is the only negative value. Enum.GetValues orders members by the unsigned
        /// magnitude of their values, so -1 comes after Var = 110 in that list.
        /// </summary>
        Custom = -1,
        /// <summary>
        /// None = 0 is the default, so a totals-row function left unassigned reads as None, not
        /// Custom.
        /// </summary>
        None = 0,
        Average = 101,
        /// <summary>
        /// CountNumber = 102 and Count = 103 are separate members with their own values, so code
        /// comparing against one does not match the other.
        /// </summary>
        CountNumber = 102,
        Count = 103,
        Max = 104,
        Min = 105,
        StdDev = 107,
        Sum = 109,
        Var = 110,
    }
}
namespace GemBox.Spreadsheet.Vba
{
    /// <summary>
    /// Four module kinds numbered 0 to 3 without gaps. Procedural is 0 and therefore the default.
    /// </summary>
    public enum VbaModuleType
    {
        Procedural = 0,
        Document = 1,
        Class = 2,
        Designer = 3,
    }
}
