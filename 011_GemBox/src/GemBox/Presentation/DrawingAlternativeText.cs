using System.Diagnostics.CodeAnalysis;

namespace GemBox.Presentation
{
	/// <summary>
	/// Represents the alternative text property bag for visual drawing.
	/// </summary>
	public sealed class DrawingAlternativeText
	{
		private readonly VisualDrawing drawing;

		internal DrawingAlternativeText(VisualDrawing drawing)
		{
			this.drawing = drawing;
		}


		/// <summary>
		/// Gets or sets the alternative text title.
		/// </summary>
		public string Title
		{
			// Missing data or a null title reads as an empty string, so this getter never returns
			// null.
			get => this.drawing.Data?.Title ?? string.Empty;
			// Null and empty both pass true as the last argument, and both read back as an empty
			// string.
			[param: AllowNull]
			set => this.drawing.SetData<string>(DrawingData.TitleSet, value, string.IsNullOrEmpty(value));
		}

		/// <summary>
		/// Gets or sets the alternative text descriptive text.
		/// </summary>
		public string Description
		{
			// Missing data or a null description reads as an empty string.
			get => this.drawing.Data?.Description ?? string.Empty;
			[param: AllowNull]
			set => this.drawing.SetData<string>(DrawingData.DescriptionSet, value, string.IsNullOrEmpty(value));
		}

		/// <inheritdoc/>
		public override string ToString() => $"Title: {this.Title}{System.Environment.NewLine}Description: {this.Description}";
	}
}
