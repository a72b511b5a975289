/// <summary>
/// Two extension mappings from spreadsheet enums to drawing enums.
/// </summary>
internal static class ThemeColorMapping
{
	public static ThemeColor ToSchemeColor(this BindingKey scheme)
	{
		// ThemeStyle maps to Accent1, background keys map to the light colors and text keys to the
		// dark ones (Background1 to Light1, Text2 to Dark2); any unlisted key throws
		// NotSupportedException naming the key.
		return scheme switch
		{
			BindingKey.ThemeStyle => ThemeColor.Accent1,
			BindingKey.ThemeDark1 => ThemeColor.Dark1,
			BindingKey.ThemeLight1 => ThemeColor.Light1,
			BindingKey.ThemeDark2 => ThemeColor.Dark2,
			BindingKey.ThemeLight2 => ThemeColor.Light2,
			BindingKey.ThemeAccent1 => ThemeColor.Accent1,
			BindingKey.ThemeAccent2 => ThemeColor.Accent2,
			BindingKey.ThemeAccent3 => ThemeColor.Accent3,
			BindingKey.ThemeAccent4 => ThemeColor.Accent4,
			BindingKey.ThemeAccent5 => ThemeColor.Accent5,
			BindingKey.ThemeAccent6 => ThemeColor.Accent6,
			BindingKey.ThemeHyperlink => ThemeColor.Hyperlink,
			BindingKey.ThemeFollowedHyperlink => ThemeColor.FollowedHyperlink,
			BindingKey.ThemeBackground1 => ThemeColor.Light1,
			BindingKey.ThemeText1 => ThemeColor.Dark1,
			BindingKey.ThemeBackground2 => ThemeColor.Light2,
			BindingKey.ThemeText2 => ThemeColor.Dark2,
			_ => throw new System.NotSupportedException(StringTable.GetLabel(-535513149) + scheme.ToString() + StringTable.GetLabel(-535359902)),
		};
	}

	public static GemBox.Spreadsheet.Drawing.PictureContentType ToPictureContentType(this GemBox.Spreadsheet.ExcelPictureFormat a)
	{
		// Only Jpeg, Png, Tiff and Gif have a counterpart; any other format maps to Unknown
		// instead of throwing.
		switch (a)
		{
		case GemBox.Spreadsheet.ExcelPictureFormat.Jpeg:
			return GemBox.Spreadsheet.Drawing.PictureContentType.Jpeg;
		case GemBox.Spreadsheet.ExcelPictureFormat.Png:
			return GemBox.Spreadsheet.Drawing.PictureContentType.Png;
		case GemBox.Spreadsheet.ExcelPictureFormat.Tiff:
			return GemBox.Spreadsheet.Drawing.PictureContentType.Tiff;
		case GemBox.Spreadsheet.ExcelPictureFormat.Gif:
			return GemBox.Spreadsheet.Drawing.PictureContentType.Gif;
		default:
			return GemBox.Spreadsheet.Drawing.PictureContentType.Unknown;
		}
	}
}
