/*
 * Exposes the portfolio's field dictionary, created on first access, and the file to show first,
 * which is stored as a name string under D and looked up in the owning document's embedded files.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Portfolios
{
	sealed partial class PdfPortfolio
	{
		#region Properties
		
		#region Public

		public PdfPortfolioFieldDictionary Fields =>
			fields ?? (fields = new PdfPortfolioFieldDictionary(this));

		#endregion

		#region Internal

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfString InitialFileName
		{
			get => (PdfString)dictionary[DEntryInfo];
			set => dictionary[DEntryInfo] = value;
		}

		public PdfFileSpecification InitialFile
		{
			get {
				var name = InitialFileName;
				if (name == null)
					return null;

				var document = Document;
				if (document == null)
					return null;

				// A stored name with no matching embedded file reads as null.
				return document.EmbeddedFiles.TryGetValue(name, out var fileSpec)
					? fileSpec : null;
			}
			set {
				PdfString name = null;
				if (value != null)
				{
					var document = Document;
					if (document != null)
					{
						// With no reachable document, name stays null, so any assignment clears
						// the D entry.
						if (!document.EmbeddedFiles.TryGetKey(value, out name))
							throw new ArgumentException(Messages.Format("The PdfFileSpecification '{0}' is not in the PDF portfolio.", value.Name), nameof(value));
					}
				}

				InitialFileName = name;
			}
		}

		#endregion

		#endregion
	}
}
