/*
 * Saves a presentation as plain text by paginating it with a measuring text formatter and passing
 * the result to another Save overload.
 */
namespace GemBox.Presentation
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using System.IO.Compression;
	using GemBox;
	using GemBox.Drawing;
	using GemBox.Drawing.Text;
	using GemBox.Drawing.Text.Formatting;

	#region SaveOptions

	sealed partial class TextSerializationSaveOptions : SaveOptions
	{
		/// <summary>
		/// Output defaults to compact and a single page; the other settings keep their type
		/// defaults until set.
		/// </summary>
		public TextSerializationSaveOptions()
		{
			this.IsCompact = true;
			this.PageCount = 1;
		}

		public bool IsCompact { get; set; }

		public override string ContentType
		{
			get { return "text/plain"; }
		}

		public string ReferenceText { get; set; }

		public int PageCount { get; set; }

		public bool IgnoreHashCheck { get; set; }
		public int PageNumber { get; set; }

		public event EventHandler<OperationProgressChangedEventArgs> ProgressChanged;

		internal override bool CopyToMemoryStream
		{
			get { return true; }
		}

		public bool UseAdvancedTextFormatting { get; set; }

		internal override void Save(PresentationDocument presentation, Stream stream, string path)
		{
			// This formatter is disposed in the finally block, so it is released even if
			// pagination or saving throws.
			var measureFormatter = new FormattedText(TextFormattingMode.Default, RenderBackend.Internal);

			try
			{
				// Null paginator options and a null progress tracker are passed; only the
				// advanced-formatting flag comes from these options.
				IDocument paginator = presentation.GetPaginator((PaginatorOptions)null, measureFormatter,
					this.UseAdvancedTextFormatting, (IProgressTracker)null);

				this.Save(paginator, stream, true);
			}
			finally { measureFormatter.Dispose(); }
		}
	}

	#endregion
}
