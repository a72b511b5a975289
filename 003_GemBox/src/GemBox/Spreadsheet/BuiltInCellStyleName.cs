using System.ComponentModel;


namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies one of the built-in cell style names.
	/// </summary>
	public enum BuiltInCellStyleName
	{
		/// <summary>
		/// Standard.
		/// </summary>
		[Description("Normal")]
		Normal = 0,

		/// <summary>
		/// Row outline level 1.
		/// </summary>
		[Description("RowLevel_1")]
		RowLevel1 = 1 + (0 << 8),

		/// <summary>
		/// Row outline level 2.
		/// </summary>
		[Description("RowLevel_2")]
		RowLevel2 = 1 + (1 << 8),

		/// <summary>
		/// Row outline level 3.
		/// </summary>
		[Description("RowLevel_3")]
		RowLevel3 = 1 + (2 << 8),

		/// <summary>
		/// Row outline level 4.
		/// </summary>
		[Description("RowLevel_4")]
		RowLevel4 = 1 + (3 << 8),

		/// <summary>
		/// Row outline level 5.
		/// </summary>
		[Description("RowLevel_5")]
		RowLevel5 = 1 + (4 << 8),

		/// <summary>
		/// Row outline level 6.
		/// </summary>
		[Description("RowLevel_6")]
		RowLevel6 = 1 + (5 << 8),

		/// <summary>
		/// Row outline level 7.
		/// </summary>
		[Description("RowLevel_7")]
		RowLevel7 = 1 + (6 << 8),

		/// <summary>
		/// Column outline level 1.
		/// </summary>
		[Description("ColLevel_1")]
		ColLevel1 = 2 + (0 << 8),

		/// <summary>
		/// Column outline level 2.
		/// </summary>
		[Description("ColLevel_2")]
		ColLevel2 = 2 + (1 << 8),

		/// <summary>
		/// Column outline level 3.
		/// </summary>
		[Description("ColLevel_3")]
		ColLevel3 = 2 + (2 << 8),

		/// <summary>
		/// Column outline level 4.
		/// </summary>
		[Description("ColLevel_4")]
		ColLevel4 = 2 + (3 << 8),

		/// <summary>
		/// Column outline level 5.
		/// </summary>
		[Description("ColLevel_5")]
		ColLevel5 = 2 + (4 << 8),

		/// <summary>
		/// Column outline level 6.
		/// </summary>
		[Description("ColLevel_6")]
		ColLevel6 = 2 + (5 << 8),

		/// <summary>
		/// Column outline level 7.
		/// </summary>
		[Description("ColLevel_7")]
		ColLevel7 = 2 + (6 << 8),

		/// <summary>
		/// Comma number format, 2 decimal places and thousand separator.
		/// </summary>
		[Description("Comma")]
		Comma = 3,

		/// <summary>
		/// Currency number format, 2 decimal places and thousand separator with currency symbol and negative numbers colored red.
		/// </summary>
		[Description("Currency")]
		Currency = 4,

		/// <summary>
		/// Percent number format.
		/// </summary>
		[Description("Percent")]
		Percent = 5,

		/// <summary>
		/// Comma number format, no decimal places and thousand separator.
		/// </summary>
		[Description("Comma [0]")]
		Comma0 = 6,

		/// <summary>
		/// Currency number format, no decimal places and thousand separator with currency symbol and negative numbers colored red.
		/// </summary>
		[Description("Currency [0]")]
		Currency0 = 7,

		/// <summary>
		/// Hyperlink.
		/// </summary>
		[Description("Hyperlink")]
		Hyperlink = 8,

		/// <summary>
		/// Followed Hyperlink.
		/// </summary>
		[Description("Followed Hyperlink")]
		FollowedHyperlink = 9,

		/// <summary>
		/// A note (gray).
		/// </summary>
		[Description("Note")]
		Note = 10,

		/// <summary>
		/// A warning text (red dashed).
		/// </summary>
		[Description("Warning Text")]
		WarningText = 11,

		/// <summary>
		/// Title.
		/// </summary>
		[Description("Title")]
		Title = 15,

		/// <summary>
		/// Headline 1.
		/// </summary>
		[Description("Heading 1")]
		Heading1 = 16,

		/// <summary>
		/// Headline 2.
		/// </summary>
		[Description("Heading 2")]
		Heading2 = 17,

		/// <summary>
		/// Headline 3.
		/// </summary>
		[Description("Heading 3")]
		Heading3 = 18,

		/// <summary>
		/// Headline 4.
		/// </summary>
		[Description("Heading 4")]
		Heading4 = 19,

		/// <summary>
		/// Input value.
		/// </summary>
		[Description("Input")]
		Input = 20,

		/// <summary>
		/// Output value.
		/// </summary>
		[Description("Output")]
		Output = 21,

		/// <summary>
		/// Calculation value.
		/// </summary>
		[Description("Calculation")]
		Calculation = 22,

		/// <summary>
		/// Check cell.
		/// </summary>
		[Description("Check Cell")]
		CheckCell = 23,

		/// <summary>
		/// Linked cell.
		/// </summary>
		[Description("Linked Cell")]
		LinkedCell = 24,

		/// <summary>
		/// A total.
		/// </summary>
		[Description("Total")]
		Total = 25,

		/// <summary>
		/// Good, as defined by the conditional format.
		/// </summary>
		[Description("Good")]
		Good = 26,

		/// <summary>
		/// Bad, as defined by the conditional format.
		/// </summary>
		[Description("Bad")]
		Bad = 27,

		/// <summary>
		/// Neutral, as defined by the conditional format.
		/// </summary>
		[Description("Neutral")]
		Neutral = 28,

		/// <summary>
		/// A cell accent (1).
		/// </summary>
		[Description("Accent1")]
		Accent1 = 29,

		/// <summary>
		/// 20% - Accent 1.
		/// </summary>
		[Description("20% - Accent1")]
		Accent1Pct20 = 30,

		/// <summary>
		/// 40% - Accent 1.
		/// </summary>
		[Description("40% - Accent1")]
		Accent1Pct40 = 31,

		/// <summary>
		/// 60% - Accent 1.
		/// </summary>
		[Description("60% - Accent1")]
		Accent1Pct60 = 32,

		/// <summary>
		/// A cell accent (2).
		/// </summary>
		[Description("Accent2")]
		Accent2 = 33,

		/// <summary>
		/// 20% - Accent 2.
		/// </summary>
		[Description("20% - Accent2")]
		Accent2Pct20 = 34,

		/// <summary>
		/// 40% - Accent 2.
		/// </summary>
		[Description("40% - Accent2")]
		Accent2Pct40 = 35,

		/// <summary>
		/// 60% - Accent 2.
		/// </summary>
		[Description("60% - Accent2")]
		Accent2Pct60 = 36,

		/// <summary>
		/// A cell accent (3).
		/// </summary>
		[Description("Accent3")]
		Accent3 = 37,

		/// <summary>
		/// 20% - Accent 3.
		/// </summary>
		[Description("20% - Accent3")]
		Accent3Pct20 = 38,

		/// <summary>
		/// 40% - Accent 3.
		/// </summary>
		[Description("40% - Accent3")]
		Accent3Pct40 = 39,

		/// <summary>
		/// 60% - Accent 3.
		/// </summary>
		[Description("60% - Accent3")]
		Accent3Pct60 = 40,

		/// <summary>
		/// A cell accent (4).
		/// </summary>
		[Description("Accent4")]
		Accent4 = 41,

		/// <summary>
		/// 20% - Accent 4.
		/// </summary>
		[Description("20% - Accent4")]
		Accent4Pct20 = 42,

		/// <summary>
		/// 40% - Accent 4.
		/// </summary>
		[Description("40% - Accent4")]
		Accent4Pct40 = 43,

		/// <summary>
		/// 60% - Accent 4.
		/// </summary>
		[Description("60% - Accent4")]
		Accent4Pct60 = 44,

		/// <summary>
		/// A cell accent (5).
		/// </summary>
		[Description("Accent5")]
		Accent5 = 45,

		/// <summary>
		/// 20% - Accent 5.
		/// </summary>
		[Description("20% - Accent5")]
		Accent5Pct20 = 46,

		/// <summary>
		/// 40% - Accent 5.
		/// </summary>
		[Description("40% - Accent5")]
		Accent5Pct40 = 47,

		/// <summary>
		/// 60% - Accent 5.
		/// </summary>
		[Description("60% - Accent5")]
		Accent5Pct60 = 48,

		/// <summary>
		/// A cell accent (6).
		/// </summary>
		[Description("Accent6")]
		Accent6 = 49,

		/// <summary>
		/// 20% - Accent 6.
		/// </summary>
		[Description("20% - Accent6")]
		Accent6Pct20 = 50,

		/// <summary>
		/// 40% - Accent 6.
		/// </summary>
		[Description("40% - Accent6")]
		Accent6Pct40 = 51,

		/// <summary>
		/// 60% - Accent 6.
		/// </summary>
		[Description("60% - Accent6")]
		Accent6Pct60 = 52,

		/// <summary>
		/// Explanatory text.
		/// </summary>
		[Description("Explanatory Text")]
		ExplanatoryText = 53
	}
}
