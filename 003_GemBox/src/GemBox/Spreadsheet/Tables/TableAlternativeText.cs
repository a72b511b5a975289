using System.Diagnostics;

namespace GemBox.Spreadsheet.Tables;

/// <summary>
///  Represents the alternative text properties for a table.
/// </summary>
public sealed class TableAlternativeText
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] string title;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] string description;
	internal TableAlternativeText()
	{
	}

	/// <summary>
	///  Gets or sets the table title.
	/// </summary>
	public string Title
	{
		get => title;
		set => title = value;
	}

	/// <summary>
	///  Gets or sets the table description.
	/// </summary>
	public string Description
	{
		get => description;
		set => description = value;
	}

	internal bool IsEmpty() => string.IsNullOrEmpty(Title) && string.IsNullOrEmpty(Description);

	/// <summary>
	/// Gives a copied table its own instance, so editing one table's text leaves the other
	/// unchanged.
	/// </summary>
	internal TableAlternativeText Clone() => new()
	{
		Title = this.Title,
		Description = this.Description
	};
}
