/// <summary>
/// Names an embedded file that belongs to an Excel, Word, PowerPoint or other kind. Its content
/// type and extension are chosen by the kind given at construction, and its title is a resource
/// prefix plus the item number passed to the base class. The tag starts as a resource string and
/// can be overwritten; the description is the same resource string for every kind.
/// </summary>
internal sealed class OfficeFileItem : NameProviderBase
{
    private OfficeAppKind _kind;
    private string _tag = ResourceStrings.GetString(-1865389854);

    public OfficeFileItem(OfficeAppKind kind, PackageNode node, int number)
        : base(node, number)
    {
        _kind = kind;
    }

    #region SpecialNames

    public override string GetContentType()
    {
        // Other and any value outside the enum map to the same content type.
        switch (_kind) {
            case OfficeAppKind.Excel:
                return ResourceStrings.GetString(-1865389871);
            case OfficeAppKind.Word:
                return ResourceStrings.GetString(-1865388238);
            case OfficeAppKind.Powerpoint:
                return ResourceStrings.GetString(-1865388247);
            case OfficeAppKind.Other:
                return ResourceStrings.GetString(-1865388171);
            default:
                return ResourceStrings.GetString(-1865388171);
        }
    }

    internal override bool IsVisible()
    {
        return true;
    }

    public override string GetDescription()
    {
        return ResourceStrings.GetString(-1865388105);
    }

    public override string GetTitle()
    {
        // The number comes from the base class, so number 3 gives the prefix followed by "3".
        return ResourceStrings.GetString(-1865388061) + GetNumber().ToString();
    }

    public override string GetTag()
    {
        return _tag;
    }

    public override void SetTag(string value)
    {
        _tag = value;
    }

    public override string GetExtension()
    {
        // As with the content type, Other and unrecognized kinds share one extension.
        switch (_kind) {
            case OfficeAppKind.Excel:
                return ResourceStrings.GetString(-1865388077);
            case OfficeAppKind.Word:
                return ResourceStrings.GetString(-1865388072);
            case OfficeAppKind.Powerpoint:
                return ResourceStrings.GetString(-1865388083);
            case OfficeAppKind.Other:
                return ResourceStrings.GetString(-1865388494);
            default:
                return ResourceStrings.GetString(-1865388494);
        }
    }

    #endregion

    internal enum OfficeAppKind
    {
        Excel,
        Word,
        Powerpoint,
        Other
    }
}
