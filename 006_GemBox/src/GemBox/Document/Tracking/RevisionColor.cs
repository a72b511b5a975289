namespace GemBox.Document.Tracking
{
	/// <summary>
	/// Specifies the color for revision in a document.
	/// </summary>
	public enum RevisionColor
	{
		/// <summary>
		/// Specifies black.
		/// </summary>
		Black,

		/// <summary>
		/// Specifies blue.
		/// </summary>
		Blue,

		/// <summary>
		/// Specifies brightgreen.
		/// </summary>
		BrightGreen,

		/// <summary>
		/// Specifies pink.
		/// </summary>
		LightPink,

		/// <summary>
		/// Specifies lightblue.
		/// </summary>
		LightBlue,

		/// <summary>
		/// Specifies lightyellow.
		/// </summary>
		LightYellow,

		/// <summary>
		/// Specifies lightpurple.
		/// </summary>
		LightPurple,

		/// <summary>
		/// Specifies lightgreen.
		/// </summary>
		LightGreen,

		/// <summary>
		/// Specifies lightorange.
		/// </summary>
		LightOrange,

		/// <summary>
		/// Specifies dark blue.
		/// </summary>
		DarkBlue,

		/// <summary>
		/// Specifies dark red.
		/// </summary>
		DarkRed,

		/// <summary>
		/// Specifies dark yellow.
		/// </summary>
		DarkYellow,

		/// <summary>
		/// Specifies gray25.
		/// </summary>
		Gray25,

		/// <summary>
		/// Specifies gray50.
		/// </summary>
		Gray50,

		/// <summary>
		/// Specifies green.
		/// </summary>
		Green,

		/// <summary>
		/// Specifies magenta.
		/// </summary>
		Pink,

		/// <summary>
		/// Specifies red.
		/// </summary>
		Red,

		/// <summary>
		/// Specifies teal.
		/// </summary>
		Teal,

		/// <summary>
		/// Specifies turquoise.
		/// </summary>
		Turquoise,

		/// <summary>
		/// Specifies violet.
		/// </summary>
		Violet,

		/// <summary>
		/// Specifies white.
		/// </summary>
		White,

		/// <summary>
		/// Specifies yellow.
		/// </summary>
		Yellow
	}
}
